/*
 * Builds a walkability grid by casting one ray down per node, then answers point-to-node and
 * neighbour queries on it. GenNodes must run before NodeFromWorldPoint, GetNeighbours or MaxSize,
 * since all of them read the node array and sizes it fills. A node's world position is its hit
 * point on walkable ground, otherwise the flat cell centre at the grid's height.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AStar
{
    /// <summary>
    /// A grid of nodes over gridWorldSize (x along world X, y along world Z) centred on this
    /// transform. A node is walkable where the nearest collider on walkableMask or unwalkableMask that a ray cast down
    /// from rayHeight above hits is on walkableMask: a wall standing on the floor there makes it unwalkable.
    /// </summary>
    public class AStarGrid : MonoBehaviour
    {
        public LayerMask walkableMask;
        public LayerMask unwalkableMask;
        public Vector2 gridWorldSize = new Vector2(150, 150);
        public float nodeRadius = 1;
        public float rayHeight = 10;

        /// <summary>
        /// Indexed [x, y], with y running along world Z; only GenNodes fills it.
        /// </summary>
        Node[,] grid;
        float nodeDiameter;
        int gridSizeX, gridSizeY;

        public int MaxSize
        {
            get { return gridSizeX * gridSizeY; }
        }

        public void GenNodes()
        {
            nodeDiameter = nodeRadius * 2;
            // Counts round to the nearest whole node and never drop below 1: 165 / 5 gives 33.
            gridSizeX = Mathf.Max(1, Mathf.RoundToInt(gridWorldSize.x / nodeDiameter));
            gridSizeY = Mathf.Max(1, Mathf.RoundToInt(gridWorldSize.y / nodeDiameter));
            grid = new Node[gridSizeX, gridSizeY];

            Vector3 bottomLeft = transform.position - Vector3.right * gridWorldSize.x / 2 - Vector3.forward * gridWorldSize.y / 2;
            for (int x = 0; x < gridSizeX; x++)
            {
                for (int y = 0; y < gridSizeY; y++)
                {
                    // Node centres sit half a node in from the edge: for size 165 and radius 2.5,
                    // node 0 is 80 m from the centre.
                    Vector3 worldPoint = bottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);
                    Vector3 rayOrigin = new Vector3(worldPoint.x, transform.position.y + rayHeight, worldPoint.z);

                    RaycastHit hit;
                    // A node is walkable only when the first hit over both masks is on
                    // walkableMask; no hit at all leaves it unwalkable.
                    bool walkable = Physics.Raycast(rayOrigin, Vector3.down, out hit, rayHeight * 2, walkableMask | unwalkableMask)
                        && (walkableMask & 1 << hit.collider.gameObject.layer) != 0;
                    if (walkable)
                        worldPoint = hit.point;

                    grid[x, y] = new Node(walkable, worldPoint, x, y);
                }
            }
        }

        public Node NodeFromWorldPoint(Vector3 worldPosition)
        {
            // Clamped fraction across the grid, so points outside it map to an edge node.
            float percentX = Mathf.Clamp01((worldPosition.x - transform.position.x + gridWorldSize.x / 2) / gridWorldSize.x);
            float percentY = Mathf.Clamp01((worldPosition.z - transform.position.z + gridWorldSize.y / 2) / gridWorldSize.y);

            // A point exactly on the far edge gives fraction 1 and index gridSizeX, which this
            // clamp pulls back.
            int x = Mathf.Clamp(Mathf.FloorToInt(percentX * gridSizeX), 0, gridSizeX - 1);
            int y = Mathf.Clamp(Mathf.FloorToInt(percentY * gridSizeY), 0, gridSizeY - 1);
            return grid[x, y];
        }

        public List<Node> GetNeighbours(Node node)
        {
            // Returns up to eight surrounding nodes, diagonals included, and fewer at the grid's
            // edges.
            List<Node> neighbours = new List<Node>();
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (x == 0 && y == 0)
                        continue;

                    int checkX = node.gridX + x;
                    int checkY = node.gridY + y;
                    if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                        neighbours.Add(grid[checkX, checkY]);
                }
            }
            return neighbours;
        }
    }
}
