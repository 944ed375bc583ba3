using System.Collections.Concurrent;

namespace Liberation.Vpn.Utilities
{
    /// <summary>
    /// Keeps the last <c>limit</c> items; adding more drops the oldest. Safe across threads.
    /// </summary>
    public class FixedQueue<T>
    {
        private readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
        private readonly int _limit;

        public FixedQueue(int limit)
        {
            _limit = limit;
        }

        public void Enqueue(T item)
        {
            _queue.Enqueue(item);
            while (_queue.Count > _limit && _queue.TryDequeue(out _))
            {
            }
        }

        /// <summary>
        /// A snapshot, oldest first.
        /// </summary>
        public T[] GetElements() => _queue.ToArray();
    }
}
