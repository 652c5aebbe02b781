using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MvvmCross;
using MvvmCross.Logging;
using Priority_Queue;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Models;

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

        /// <summary>
        /// How long an entry stays without being asked for, and when each was last asked for.
        /// </summary>
        private readonly TimeSpan _releaseAfter;
        private readonly IDictionary<S, DateTime> _lastAccess;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private MemoryCache()
        {
        }

        /// <summary>
        /// A cache of at most maxByteSize bytes whose entries are released once they have not been
        /// asked for during releaseAfter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryCache(long maxByteSize, TimeSpan releaseAfter)
        {
            _data = new Dictionary<S, IMemoryRecord>();
            _order = new SimplePriorityQueue<S>();
            _lock = new ReaderWriterLockSlim();
            _pendingReleaseQueue = new ConcurrentQueue<IMemoryRecord>();
            _lastAccess = new Dictionary<S, DateTime>();
            _cacheMappings = new Dictionary<System.Type, System.Type>
            {
                { typeof(byte[]), typeof(CacheableBytesRecord) },
                { typeof(SKBitmap), typeof(CacheableSKBitmapRecord) },
                { typeof(SKPath), typeof(CacheableSKPathRecord) },
                { typeof(PageAnnotationsModel), typeof(CacheablePageAnnotationsRecord) },
                { typeof(object), typeof(CacheableObjectRecord) }
            };
            _releaseAfter = releaseAfter;
            _autoReleaseOldItems = true;
            MaxByteSize = maxByteSize;
        }

        public long CurrentSize { [MethodImpl(MethodImplOptions.NoInlining)] get { return _data.Values.Sum(record => record.ByteCount); } }

        public long MaxByteSize
        {
            get => _maxByteSize;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _maxByteSize = value;
        }

        /// <summary>
        /// The keys currently in the cache.
        /// </summary>
        public IList<S> Keys { [MethodImpl(MethodImplOptions.NoInlining)] get { return _data.Keys.ToList(); } }

        /// <summary>
        /// Add an element to the cache with the given ID.
        /// </summary>
        /// <param name="id">Element's ID</param>
        /// <param name="element">Element to be cached</param>
        /// <typeparam name="T">Type of the element</typeparam>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add<T>(S id, T element)
        {
            var record = (IMemoryRecord)Activator.CreateInstance(_cacheMappings[typeof(T)], element);
            _lock.EnterWriteLock();
            try
            {
                if (_data.TryGetValue(id, out var old))
                {
                    _pendingReleaseQueue.Enqueue(old);
                    _order.Remove(id);
                }
                _data[id] = record;
                _order.Enqueue(id, _priorityParameter++);
                _lastAccess[id] = DateTime.UtcNow;
            }
            finally
            {
                _lock.ExitWriteLock();
            }

            if (_autoReleaseOldItems)
            {
                ReleaseOldItems();
            }
        }

        /// <summary>
        /// The element cached under the ID; asking for it makes it the newest entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetValue<T>(S id, out T element)
        {
            _lock.EnterWriteLock();
            try
            {
                element = default;
                if (!_data.TryGetValue(id, out var record) || !(record is IMemoryRecord<T> typed))
                {
                    return false;
                }
                _lastAsked = id;
                _order.UpdatePriority(id, _priorityParameter++);
                _lastAccess[id] = DateTime.UtcNow;
                element = typed.Content;
                return true;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The object cached under the ID by Set, or null.
        /// </summary>
        public object Get(S id)
        {
            return TryGetValue<object>(id, out var element) ? element : null;
        }

        /// <summary>
        /// Caches any object under the ID.
        /// </summary>
        public void Set(S id, object element)
        {
            Add<object>(id, element);
        }

        public IEnumerable<S> GetKeys() => Keys;

        /// <summary>
        /// Delete all the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            _lock.EnterWriteLock();
            try
            {
                foreach (var record in _data.Values)
                {
                    _pendingReleaseQueue.Enqueue(record);
                }
                _data.Clear();
                _order.Clear();
                _lastAccess.Clear();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
            ReleasePending();
        }

        /// <summary>
        /// Remove the oldest items in the cache until the maximum memory size is reached, and the
        /// items not asked for during the release time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseOldItems()
        {
            _lock.EnterWriteLock();
            try
            {
                var size = CurrentSize;
                while (_order.Count > 0 && (size > MaxByteSize || DateTime.UtcNow - _lastAccess[_order.First] > _releaseAfter))
                {
                    var id = _order.Dequeue();
                    size -= _data[id].ByteCount;
                    _pendingReleaseQueue.Enqueue(_data[id]);
                    _data.Remove(id);
                    _lastAccess.Remove(id);
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }
            ReleasePending();
        }

        /// <summary>
        /// Disposes the records let go of.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleasePending()
        {
            while (_pendingReleaseQueue.TryDequeue(out var record))
            {
                record.Dispose();
            }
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
