using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MvvmCross;
using MvvmCross.Logging;
using Priority_Queue;

namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    /// <summary>
    /// A thread-safe cache that uses the enqueuing/dequeuing time of an element as a basis for removing it from the cache once the max size of the cache is reached.
    /// </summary>
    /// <typeparam name="S">Type of the keys to access the <see cref="MemoryCache{S}"/>.</typeparam>
    public class MemoryCache<S>
    {
        /// <summary>
        /// Entries are keyed by ID; each record carries its own byte count toward the cache size.
        /// </summary>
        private readonly IDictionary<S, IMemoryRecord> _data;
        /// <summary>
        /// Queue of keys by priority, used to choose which entries to release first once the
        /// maximum size is passed.
        /// </summary>
        private readonly SimplePriorityQueue<S> _order;
        /// <summary>
        /// Reader/writer lock, so several readers can run at once while writers are exclusive.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock;
        private string _name;
        private bool _autoReleaseOldItems;
        /// <summary>
        /// Counter for priorities, so each newly queued key ranks after the ones queued before it.
        /// </summary>
        private long _priorityParameter;
        private readonly IDictionary<System.Type, System.Type> _cacheMappings;
        private S _lastAsked;
        /// <summary>
        /// Records waiting for release are queued here and released later, not at the moment they
        /// are evicted.
        /// </summary>
        private ConcurrentQueue<IMemoryRecord> _pendingReleaseQueue;

        private readonly IMvxLog _log;
        private long _maxByteSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private MemoryCache()
        {
        }

        public long CurrentSize { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public long MaxByteSize
        {
            get => _maxByteSize;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _maxByteSize = value;
        }

        /// <summary>
        /// The keys currently in the cache.
        /// </summary>
        public IList<S> Keys { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Add an element to the cache with the given ID.
        /// </summary>
        /// <param name="id">Element's ID</param>
        /// <param name="element">Element to be cached</param>
        /// <typeparam name="T">Type of the element</typeparam>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add<T>(S id, T element)
        {
        }

        /// <summary>
        /// Delete all the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
        }

        /// <summary>
        /// Remove the oldest items in the cache until the maximum memory size is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseOldItems()
        {
        }

        /// <summary>
        /// Builder that sets up and returns a configured cache.
        /// </summary>
        public class MemoryCacheBuilder
        {
            private MemoryCache<S> _cache;
            /// <summary>
            /// 1L &lt;&lt; 32 is 4,294,967,296 bytes, used when no size is given.
            /// </summary>
            private const long DefaultCacheSize = 1L << 32; //4Go

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MemoryCacheBuilder()
            {
            }
        }
    }

}
