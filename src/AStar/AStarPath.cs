using System.Collections.Generic;
using UnityEngine;

namespace AStar
{
    public class AStarPath : MonoBehaviour
    {
        public AStarGrid grid;

        // How many rings of nodes around an unwalkable end are searched for a walkable one.
        const int endSearchRings = 3;

        /// <summary>
        /// The world points of the path's nodes after the start node, ending at the target's node;
        /// null when there is no path.
        /// </summary>
        public List<Vector3> FindPath(Vector3 start, Vector3 target)
        {
            if (grid == null)
                return null;

            Node startNode = NearestWalkable(start);
            Node targetNode = NearestWalkable(target);
            if (startNode == null || targetNode == null)
                return null;

            Heap<Node> openSet = new Heap<Node>(grid.MaxSize);
            HashSet<Node> closedSet = new HashSet<Node>();
            // Nodes keep their costs between searches, so the start's is reset.
            startNode.gCost = 0;
            startNode.hCost = GetDistance(startNode, targetNode);
            openSet.Add(startNode);

            while (openSet.Count > 0)
            {
                Node currentNode = openSet.RemoveFirst();
                closedSet.Add(currentNode);

                if (currentNode == targetNode)
                    return RetracePath(startNode, targetNode);

                foreach (Node neighbour in grid.GetNeighbours(currentNode))
                {
                    if (!neighbour.walkable || closedSet.Contains(neighbour))
                        continue;

                    int newCost = currentNode.gCost + GetDistance(currentNode, neighbour);
                    bool inOpenSet = openSet.Contains(neighbour);
                    if (newCost < neighbour.gCost || !inOpenSet)
                    {
                        neighbour.gCost = newCost;
                        neighbour.hCost = GetDistance(neighbour, targetNode);
                        neighbour.parent = currentNode;

                        if (!inOpenSet)
                            openSet.Add(neighbour);
                        else
                            openSet.Update(neighbour);
                    }
                }
            }
            return null;
        }

        Node NearestWalkable(Vector3 point)
        {
            Node node = grid.NodeFromWorldPoint(point);
            if (node.walkable)
                return node;

            // Steps out one node width at a time, so the first walkable node found is among the
            // nearest by grid distance.
            float step = grid.nodeRadius * 2;
            for (int ring = 1; ring <= endSearchRings; ring++)
            {
                for (int x = -ring; x <= ring; x++)
                {
                    for (int y = -ring; y <= ring; y++)
                    {
                        if (Mathf.Abs(x) != ring && Mathf.Abs(y) != ring)
                            continue;

                        Node candidate = grid.NodeFromWorldPoint(node.worldPosition + new Vector3(x * step, 0, y * step));
                        if (candidate.walkable)
                            return candidate;
                    }
                }
            }
            return null;
        }

        List<Vector3> RetracePath(Node startNode, Node endNode)
        {
            List<Vector3> waypoints = new List<Vector3>();
            Node currentNode = endNode;
            while (currentNode != startNode)
            {
                waypoints.Add(currentNode.worldPosition);
                currentNode = currentNode.parent;
            }
            waypoints.Reverse();
            return waypoints;
        }

        int GetDistance(Node a, Node b)
        {
            // 14 per diagonal step and 10 per straight one.
            int distX = Mathf.Abs(a.gridX - b.gridX);
            int distY = Mathf.Abs(a.gridY - b.gridY);
            if (distX > distY)
                return 14 * distY + 10 * (distX - distY);
            return 14 * distX + 10 * (distY - distX);
        }
    }
}
