using System.Collections.Generic;

namespace Com.Torvafen.Utils
{
    /// <summary>
    /// First-in first-out queue on a LinkedList, so callers can walk and cut it by node.
    /// </summary>
    public class LinkedQueue<T>
    {
        private readonly LinkedList<T> list = new LinkedList<T>();

        public int Count
        {
            get { return list.Count; }
        }

        public void Clear()
        {
            list.Clear();
        }

        public void Enqueue(T item)
        {
            list.AddLast(item);
        }

        public T Dequeue()
        {
            if (list.Count == 0)
            {
                throw new System.InvalidOperationException("LinkedQueue is empty");
            }
            T value = list.First.Value;
            list.RemoveFirst();
            return value;
        }

        public LinkedListNode<T> First()
        {
            return list.First;
        }

        public LinkedListNode<T> Last()
        {
            return list.Last;
        }

        /// <summary>
        /// Drops every node after node; node stays.
        /// </summary>
        public void RemoveNodeAfter(LinkedListNode<T> node)
        {
            if (node == null || node.List != list) return;
            while (node.Next != null)
            {
                list.Remove(node.Next);
            }
        }

        /// <summary>
        /// Drops every node before node; node stays.
        /// </summary>
        public void RemoveNodeBefore(LinkedListNode<T> node)
        {
            if (node == null || node.List != list) return;
            while (node.Previous != null)
            {
                list.Remove(node.Previous);
            }
        }

        public List<T> ToList()
        {
            return new List<T>(list);
        }
    }
}
