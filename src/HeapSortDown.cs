public partial class Heap<T>
{
    protected void SortDown(T item)
    {
        while (true)
        {
            int childIndexLeft = item.HeapIndex * 2 + 1;
            int childIndexRight = item.HeapIndex * 2 + 2;

            // Only slots below currentCount hold items; RemoveFirst leaves a stale copy past the end.
            if (childIndexLeft >= currentCount)
                return;

            int swapIndex = childIndexLeft;
            if (childIndexRight < currentCount && items[childIndexRight].CompareTo(items[childIndexLeft]) > 0)
                swapIndex = childIndexRight;

            if (item.CompareTo(items[swapIndex]) >= 0)
                return;

            Swap(item, items[swapIndex]);
        }
    }
}
