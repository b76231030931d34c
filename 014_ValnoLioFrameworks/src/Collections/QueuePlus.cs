/*
 * Wraps a Queue<T> in first-in first-out order and exposes a lock object; no member takes that
 * lock itself, so threads sharing the queue must lock SyncRoot around every call, enumeration
 * included.
 */
using System.Collections;
using System.Collections.Generic;

namespace ValnoLio.Frameworks.Collections
{
    /// <summary>
    /// A first-in first-out queue with a SyncRoot for callers that lock around it.
    /// </summary>
    public class QueuePlus<T> : IEnumerable<T>
    {
        private readonly Queue<T> queue = new Queue<T>();
        private readonly object syncRoot = new object();

        public object SyncRoot { get { return syncRoot; } }

        public int Count { get { return queue.Count; } }

        public void Enqueue(T item) { queue.Enqueue(item); }

        /// <summary>
        /// Throws InvalidOperationException on an empty queue, so check Count under the same lock
        /// first.
        /// </summary>
        public T Dequeue() { return queue.Dequeue(); }

        public void Clear() { queue.Clear(); }

        public IEnumerator<T> GetEnumerator() { return queue.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
