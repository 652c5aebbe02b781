/*
 * Gives async mutual exclusion per string key. A key counts as held while it has an entry in the
 * map, and one lock guards every read and write of that map. Each hold gets a fresh one-slot
 * semaphore, which Release signals and then discards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Utils
{
    public class KeyedSemaphoreSlim : IDisposable
    {
        readonly Queue<SemaphoreSlim> _pool = new Queue<SemaphoreSlim>();
        readonly Dictionary<string, SemaphoreSlim> _semaphoreMap = new Dictionary<string, SemaphoreSlim>();
        private readonly object _lock = new object();

        /// <summary>
        /// Returns once the caller holds the key; it is held until Release. Release drops the
        /// holder's semaphore from the map, so a waiter woken by it passes the signal on and
        /// claims the key again.
        /// </summary>
        public async Task WaitAsync(string key)
        {
            while (true)
            {
                SemaphoreSlim semaphoreSlim;
                lock (_lock)
                {
                    if (!_semaphoreMap.TryGetValue(key, out semaphoreSlim))
                    {
                        semaphoreSlim = new SemaphoreSlim(1, 1);
                        // Waiting on a new one-slot semaphore succeeds at once and leaves its
                        // count at zero, so later callers for this key block in the await below.
                        semaphoreSlim.Wait();
                        _semaphoreMap[key] = semaphoreSlim;
                        return;
                    }
                }

                // Awaited outside the lock, so other keys and Release for this key can proceed
                // while this caller waits.
                await semaphoreSlim.WaitAsync();
                semaphoreSlim.Release();
            }
        }

        public void Release(string key)
        {
            lock (_lock)
            {
                if (_semaphoreMap.TryGetValue(key, out var semaphoreSlim))
                {
                    semaphoreSlim.Release();
                    // After removal, the next caller that loops back finds no entry and creates
                    // its own semaphore. Releasing a key that is not held does nothing.
                    _semaphoreMap.Remove(key);
                }
            }
        }

        /// <summary>
        /// Also disposes the semaphores of keys that are still held, then empties both collections.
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

        /// <summary>
        /// Forwards to Dispose() only when disposing is true; a false call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Dispose();
            }
        }
    }
}
