using UnityEngine;

namespace AStar
{
    public class Node : IHeapItem<Node>
    {
        public bool walkable;
        public Vector3 worldPosition;
        public int gridX;
        public int gridY;

        public int gCost;
        public int hCost;
        public Node parent;

        public Node(bool walkable, Vector3 worldPosition, int gridX, int gridY)
        {
            this.walkable = walkable;
            this.worldPosition = worldPosition;
            this.gridX = gridX;
            this.gridY = gridY;
        }

        public int fCost
        {
            get { return gCost + hCost; }
        }

        public int HeapIndex { get; set; }

        public int CompareTo(Node other)
        {
            // Inverted so the cheapest node compares highest and rises to the top of the Heap;
            // ties go to the node nearer the target.
            int compare = fCost.CompareTo(other.fCost);
            if (compare == 0)
                compare = hCost.CompareTo(other.hCost);
            return -compare;
        }
    }
}
