using System;
using System.Collections.Generic;
using System.Threading;

namespace Wellevia.ClientApp.Core.Utils
{
    /// <summary>
    /// One semaphore per string key. _pool keeps semaphores for reuse.
    /// </summary>
    public class KeyedSemaphoreSlim : IDisposable
    {
        readonly Queue<SemaphoreSlim> _pool = new Queue<SemaphoreSlim>();
        readonly Dictionary<string, SemaphoreSlim> _semaphoreMap = new Dictionary<string, SemaphoreSlim>();
        private readonly object _lock = new object();

        /// <summary>
        /// Releasing an unknown key does nothing. A released key is removed from the map, so a
        /// second Release is a no-op.
        /// </summary>
        public void Release(string key)
        {
            lock (_lock)
            {
                if (_semaphoreMap.TryGetValue(key, out var semaphoreSlim))
                {
                    semaphoreSlim.Release();
                    _semaphoreMap.Remove(key);
                }
            }
        }

        /// <summary>
        /// Disposes pooled and mapped semaphores. Neither collection is locked during disposal.
        /// </summary>
        public void Dispose()
        {
            foreach (var value in _pool)
            {
                value.Dispose();
            }

            foreach (var value in _semaphoreMap.Values)
            {
                value.Dispose();
            }

            _pool.Clear();
            _semaphoreMap.Clear();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Dispose();
            }
        }
    }
}
