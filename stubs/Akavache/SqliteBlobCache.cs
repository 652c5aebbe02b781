// Stand-in for Akavache (not served): the cache in one SQLite file, objects kept as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Akavache
{
    public class SqliteBlobCache : IBlobCache
    {
        private readonly object _lock = new object();

        public SqliteBlobCache(string databasePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(databasePath)));
            Connection = new SQLiteConnection(databasePath);
            Connection.CreateTable<CacheEntry>();
        }

        private SQLiteConnection Connection { get; }

        public IObservable<T> GetObject<T>(string key)
            => Run(() =>
            {
                var entry = Connection.Find<CacheEntry>(key);
                if (entry == null || IsExpired(entry))
                    throw new KeyNotFoundException($"The key {key} is not in the cache.");
                return JsonConvert.DeserializeObject<T>(entry.Value);
            });

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
            => Run(() =>
            {
                Connection.InsertOrReplace(new CacheEntry
                {
                    Key = key,
                    Value = JsonConvert.SerializeObject(value),
                    ExpiresAt = absoluteExpiration?.UtcDateTime
                });
                return Unit.Default;
            });

        public IObservable<Unit> InvalidateAll()
            => Run(() =>
            {
                Connection.DeleteAll<CacheEntry>();
                return Unit.Default;
            });

        private static bool IsExpired(CacheEntry entry) => entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= DateTime.UtcNow;

        private IObservable<TResult> Run<TResult>(Func<TResult> work)
            => Observable.Start(() =>
            {
                lock (_lock)
                    return work();
            });

        [Table("CacheEntry")]
        private class CacheEntry
        {
            [PrimaryKey]
            public string Key { get; set; }

            public string Value { get; set; }

            public DateTime? ExpiresAt { get; set; }
        }
    }
}
