// Stand-in for Akavache (not served): the encrypted SQLite cache, here the plain SQLite cache with its scheduler.
using System.Reactive.Concurrency;

namespace Akavache.Sqlite3
{
    public class SQLiteEncryptedBlobCache : SqliteBlobCache
    {
        public SQLiteEncryptedBlobCache(string databasePath, IScheduler scheduler = null) : base(databasePath)
        {
            Scheduler = scheduler ?? TaskPoolScheduler.Default;
        }

        public IScheduler Scheduler { get; }
    }
}
