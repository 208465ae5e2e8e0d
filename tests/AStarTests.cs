/*
 * Exercises the A* pieces: a heap of nodes that must give them back lowest fCost first, and a path
 * search over a grid generated from floor colliders. The heap test mixes adds, a removal, an
 * in-place cost change passed to Update and a full drain, then checks the drained order. The path
 * test builds a 3×3 floor whose centre tile is off the walkable layer, generates the grid only
 * after the scene exists, and checks that the path reaches the goal without a waypoint on that
 * tile.
 */
using System.Collections.Generic;
using AStar;
using UnityEngine;
using Xunit;

public class AStarTests
{
    /// <summary>
    /// Only gCost is set, yet the heap test reads fCost back, so these nodes rely on fCost
    /// equalling gCost while every other cost stays at its default.
    /// </summary>
    static Node NodeWithCost(int fCost)
    {
        return new Node(true, Vector3.zero, 0, 0) { gCost = fCost };
    }

    [Fact]
    public void HeapGivesLowestCostFirstThroughAddsRemovalsAndUpdate()
    {
        var heap = new Heap<Node>(8);
        Node n50 = NodeWithCost(50), n20 = NodeWithCost(20), n40 = NodeWithCost(40), n10 = NodeWithCost(10), n30 = NodeWithCost(30);
        foreach (Node n in new[] { n50, n20, n40, n10, n30 })
            heap.Add(n);

        // 10 is the smallest of 50, 20, 40, 10 and 30, so it must come out first whatever order
        // the adds gave.
        Assert.Same(n10, heap.RemoveFirst());

        // Raising the last item's priority moves it to the front.
        n50.gCost = 5;
        // The cost is lowered in place first and only then is the heap told, through Update, which
        // item moved.
        heap.Update(n50);
        heap.Add(NodeWithCost(35));

        var order = new List<int>();
        while (heap.Count > 0)
            order.Add(heap.RemoveFirst().fCost);
        // Drained order: n50 now at 5, then 20, 30, the newly added 35 between 30 and 40, and 40
        // last.
        Assert.Equal(new[] { 5, 20, 30, 35, 40 }, order);
    }

    [Fact]
    public void PathGoesRoundAMissingFloorTile()
    {
        // Goes into walkableMask as 1 << 8 = 256.
        const int walkableLayer = 8;
        AStarPath pathfinder = null;
        Host.BuildScene(() =>
        {
            // Nine tiles at integer x and z from -1 to 1, each 1 m square and 0.2 m thick and
            // centred on y = 0, so their tops sit at y = 0.1.
            for (int x = -1; x <= 1; x++)
            {
                for (int z = -1; z <= 1; z++)
                {
                    var tile = new GameObject("floor", typeof(BoxCollider));
                    tile.transform.position = new Vector3(x, 0, z);
                    tile.GetComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
                    // The centre tile is there but not on the walkable layer.
                    tile.layer = (x == 0 && z == 0) ? 0 : walkableLayer;
                }
            }
            var gridObject = new GameObject("grid", typeof(AStarGrid), typeof(AStarPath));
            AStarGrid grid = gridObject.GetComponent<AStarGrid>();
            grid.walkableMask = 1 << walkableLayer;
            grid.gridWorldSize = new Vector2(3, 3);
            grid.nodeRadius = 0.25f;
            grid.rayHeight = 5;
            pathfinder = gridObject.GetComponent<AStarPath>();
            pathfinder.grid = grid;
        });
        // GenNodes is called after BuildScene, so the floor colliders it must find already exist.
        pathfinder.grid.GenNodes();

        // Start and goal share z = -0.25, which lies inside the centre tile's z range of -0.5 to
        // 0.5, so a straight line between them would cross the missing tile.
        List<Vector3> path = pathfinder.FindPath(new Vector3(-1.25f, 0, -0.25f), new Vector3(1.25f, 0, -0.25f));

        Assert.NotNull(path);
        // The last waypoint must match the goal in x and z and sit at y = 0.1, the top of the
        // tiles.
        Assert.True((path[path.Count - 1] - new Vector3(1.25f, 0.1f, -0.25f)).magnitude < 0.01f);
        // A point with both |x| and |z| under 0.5 lies on the centre tile.
        foreach (Vector3 p in path)
            Assert.False(Mathf.Abs(p.x) < 0.5f && Mathf.Abs(p.z) < 0.5f, "waypoint on the missing tile: " + p);
    }
}
