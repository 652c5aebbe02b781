/*
 * Tests the score viewer's SQLite stores and the encrypted page disk cache against a real
 * temporary folder. Each test builds its stores through DataStoreFactory or ScoreDiskCacheFactory.
 * Those stores get the data folder, user and crypto service from the MvvmCross container set up in
 * the constructor. Stores are created without arguments, so that container registration must
 * happen before any test body runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Logging;
using SQLite;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Xunit;

namespace Wellevia.Tests.ScoreViewerShared
{
    public class ScoreViewerSharedTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own empty
        /// temporary folder.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("svs").FullName;

        /// <summary>
        /// The code under test resolves its services from this container, so the registrations
        /// point every database at _folder and every encryption at the test key.
        /// </summary>
        public ScoreViewerSharedTests()
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxLogProvider>(new MvxSerilogLogProvider());
            ioc.RegisterSingleton<IDataFolder>(new TestDataFolder(_folder));
            ioc.RegisterSingleton<IIdentityService>(new TestIdentity());
            ioc.RegisterSingleton<ICryptoService>(new TestCryptoService());
        }

        /// <summary>
        /// Recursive delete removes the databases and anything else the stores wrote for this test.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public async Task StoreHidesSoftDeletedRowsAndRemovesHardDeletedOnes()
        {
            // One item is added as unsynced and one as synced, then one is read back, changed and
            // updated, which covers each write path before the delete checks.
            var store = new DataStoreFactory().Get<TransactionStoreItem>();
            await store.AddItemAsync(new TransactionStoreItem { Id = "a", TransactionId = "t1" });
            await store.AddOrUpdateItemAsync(new TransactionStoreItem { Id = "b", TransactionId = "t2" }, isSynced: true);
            var a = await store.GetItemAsync("a");
            a.TransactionId = "t3";
            await store.UpdateItemAsync(a);

            // The database file name carries the user id 42 from TestIdentity, showing the store
            // is opened per signed-in user.
            Assert.True(File.Exists(Path.Combine(_folder, "_42.data.sqlite3")));
            Assert.Equal("a", (await store.GetFirstItemAsync(t => t.TransactionId == "t3")).Id);

            // The default delete is soft: the row stays but is flagged, so plain lookups, Exists
            // and listings skip it.
            await store.DeleteItemAsync(a);
            Assert.Null(await store.GetItemAsync("a"));
            Assert.True((await store.GetItemAsync("a", includeDeleted: true)).IsDeleted);
            Assert.False(await store.Exists(t => t.TransactionId == "t3"));
            Assert.Equal(new[] { "b" }, (await store.GetItemsAsync()).Select(t => t.Id));

            await store.DeleteItemAsync(await store.GetItemAsync("b"), softDelete: false);
            // Passing true includes soft-deleted rows; b was removed outright, so only the flagged
            // a is left.
            Assert.Equal(new[] { "a" }, (await store.GetItemsAsync(true)).Select(t => t.Id));
        }

        [Fact]
        public async Task TransactionCommitsOrRollsBackAsAWhole()
        {
            var store = new DataStoreFactory().Get<TransactionStoreItem>();

            // A single insert commits, so the call returns true.
            Assert.True(await store.ExecuteInTransaction(() => store.AddItemAsync(new TransactionStoreItem { Id = "a" })));
            // The second insert reuses Id "a", so the batch fails; the test expects b to be rolled
            // back with it and the call to return false.
            Assert.False(await store.ExecuteInTransaction(() =>
            {
                store.AddItemAsync(new TransactionStoreItem { Id = "b" });
                store.AddItemAsync(new TransactionStoreItem { Id = "a" });
            }));

            Assert.Equal(new[] { "a" }, (await store.GetItemsAsync()).Select(t => t.Id));
        }

        [Fact]
        public async Task PageAnnotationKeepsItsDrawElements()
        {
            var store = new DataStoreFactory().GetDataStore<InstrumentPageAnnotationDataStore>();
            await store.AddOrUpdateItemAsync(new InstrumentPageAnnotationDto
            {
                Id = "p", ResourceRef = "r", PageNumber = 2,
                DrawElements = new List<DrawElementDto> { new DrawElementDto { Id = "s", Svg = "M0 0L5 5" } },
            });

            // A new factory and store do the lookup, so the result does not depend on the instance
            // that wrote the page.
            var page = await new DataStoreFactory().GetDataStore<InstrumentPageAnnotationDataStore>().FindBy("r", 2);

            Assert.Equal("M0 0L5 5", page.DrawElements.Single().Svg);
            // Same resource with another page number finds nothing and yields null, not an
            // exception.
            Assert.Null(await store.FindBy("r", 3));
        }

        [Fact]
        public async Task NextDownloadIsTheOldestItemWithAWantedStatus()
        {
            var store = new DataStoreFactory().GetDataStore<KdaItemDataStore>();
            var start = new DateTime(2024, 1, 1);
            // "done" is the oldest item but is Downloaded, which is not in the wanted list, so it
            // never qualifies.
            await store.AddItemAsync(new KdaStoreItem { Id = "done", IsOfflineAvailable = true, CreatedAt = start, DownloadStatus = (int)DownloadStatus.Downloaded });
            await store.AddItemAsync(new KdaStoreItem { Id = "new", IsOfflineAvailable = true, CreatedAt = start.AddDays(2), DownloadStatus = (int)DownloadStatus.Pending });
            await store.AddItemAsync(new KdaStoreItem { Id = "old", IsOfflineAvailable = true, CreatedAt = start.AddDays(1), DownloadStatus = (int)DownloadStatus.Error });
            var wanted = new List<DownloadStatus> { DownloadStatus.Pending, DownloadStatus.Error };

            // Of the wanted items, "old" (day 1, Error) is older than "new" (day 2, Pending).
            Assert.Equal("old", (await store.GetOldestItemWithStatus(wanted)).Id);
            await store.DeleteItemAsync(await store.GetItemAsync("old"));
            // Once "old" is soft-deleted it is skipped, so the next oldest wanted item, "new", is
            // returned.
            Assert.Equal("new", (await store.GetOldestItemWithStatus(wanted)).Id);
        }

        [Fact]
        public async Task DiskCacheStoresPagesEncryptedPerVersion()
        {
            var factory = new ScoreDiskCacheFactory();
            var cache = factory.Get("v1");
            // Casting to byte wraps, so the 1000 bytes repeat 0 to 255.
            var page = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            var written = new TaskCompletionSource<bool>();

            // Saving is queued, so the callback is the only signal that the page has reached the
            // database; the wait is capped at ten seconds.
            await cache.AddToSavingQueueIfNotExistsAsync("p1", page, () => written.SetResult(true));
            await written.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // The row id combines version and page key as "v1_p1"; reading the raw column shows
            // the stored bytes differ from the plain page.
            using (var db = new SQLiteConnection(Path.Combine(_folder, KdaDiskCacheLocationHelper.DatabaseName + KdaDiskCacheLocationHelper.DatabaseExtension)))
                Assert.NotEqual(page, db.ExecuteScalar<byte[]>("SELECT Content FROM KdaFile WHERE Id = ?", "v1_p1"));
            // Reading through the cache yields the original bytes again.
            using (var stream = await cache.TryGetStreamAsync("p1"))
            using (var copy = new MemoryStream())
            {
                await stream.CopyToAsync(copy);
                Assert.Equal(page, copy.ToArray());
            }
            // Pages are kept per version, so v2 does not see v1's page.
            Assert.False(await factory.Get("v2").ExistsAsync("p1"));

            Assert.True(await factory.Delete("v1"));
            Assert.False(await factory.Get("v1").ExistsAsync("p1"));
            await factory.Reset();
        }
    }
}
