/*
 * A binary max-heap ordered by CompareTo, stored in a fixed-size array. Each item records its own
 * HeapIndex, so Contains and Update locate it directly without searching. Add sifts a new item up
 * from the end. RemoveFirst moves the last item to the root and sifts it down.
 */
using System;

public partial class Heap<T> where T : IHeapItem<T>
{

    T[] items;
    int currentCount;

    public Heap(int maxSize)
    {
        items = new T[maxSize];
    }

    public void Add(T item)
    {
        item.HeapIndex = currentCount;
        // Capacity is fixed at maxSize, so adding past it throws an IndexOutOfRangeException.
        items[currentCount] = item;
        SortUp(item);
        currentCount++;
    }

    public T RemoveFirst()
    {
        T firstItem = items[0];
        currentCount--;
        items[0] = items[currentCount];
        items[0].HeapIndex = 0;
        SortDown(items[0]);
        return firstItem;
    }

    public int Count
    {
        get
        {
            return currentCount;
        }
    }

    public bool Contains(T item)
    {
        return Equals(items[item.HeapIndex], item);
    }

    /// <summary>
    /// This only sifts upward, so it restores order after an item's priority rises, not after it
    /// falls.
    /// </summary>
    public void Update(T item)
    {
        SortUp(item);
    }

    protected void SortUp(T item)
    {
        // At the root, (0 - 1) / 2 truncates to 0, so the item is compared with itself, CompareTo
        // gives 0 and the loop stops.
        int parentIndex = (item.HeapIndex - 1) / 2;

        while (true)
        {
            T parent = items[parentIndex];
            if (item.CompareTo(parent) <= 0)
                break;

            Swap(item, parent);
            parentIndex = (item.HeapIndex - 1) / 2;
        }
    }

    protected void Swap(T itemA, T itemB)
    {
        items[itemA.HeapIndex] = itemB;
        items[itemB.HeapIndex] = itemA;

        int itemAIndex = itemA.HeapIndex;
        itemA.HeapIndex = itemB.HeapIndex;
        itemB.HeapIndex = itemAIndex;
    }
}
