using System.Collections.Generic;

namespace Com.Torvafen.Utils
{
    /// <summary>
    /// Thread-safe pool: GetItem hands out a recycled item or a new one, RecycleItem clears an item
    /// and keeps it for reuse.
    /// </summary>
    public abstract class RecycledPool<T>
    {
        private readonly Stack<T> items = new Stack<T>();

        public abstract T createItem();

        public abstract void clearItem(T item);

        public T GetItem()
        {
            lock (items)
            {
                if (items.Count > 0)
                {
                    return items.Pop();
                }
            }
            return createItem();
        }

        public void RecycleItem(T item)
        {
            if (item == null) return;
            clearItem(item);
            lock (items)
            {
                items.Push(item);
            }
        }
    }
}
