/*
 * Syncs annotations end to end between two simulated devices that share one signed-in account.
 * Each Device call makes a new temporary folder and registers it as IDataFolder. It then builds a
 * DataStoreFactory and that device's store, so the two devices don't share a database. It wraps
 * the container's annotation sync API in a PlatformInvoke for the SyncService. The first device
 * pushes, and the second, starting empty, pulls. Dispose deletes every folder that was created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Tests.ScoreViewerShared;
using Xunit;

namespace Wellevia.Tests.Core
{
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// Every folder Device created. Dispose deletes each one recursively.
        /// </summary>
        private readonly List<string> _folders = new List<string>();

        public void Dispose() => _folders.ForEach(f => Directory.Delete(f, true));

        /// <summary>A device: its own database, and the annotation sync service over the server's API.</summary>
        private (InstrumentAnnotationDataStore store, SyncService<InstrumentAnnotationDto, InstrumentAnnotationModel, ISyncApi<InstrumentAnnotationModel>> sync) Device()
        {
            // Each call replaces the previous device's IDataFolder registration, so this device's
            // store is built at once inside this call.
            _folders.Add(Directory.CreateTempSubdirectory("sync").FullName);
            Mvx.IoCProvider.RegisterSingleton<IDataFolder>(new TestDataFolder(_folders.Last()));
            var factory = new DataStoreFactory();
            Mvx.IoCProvider.RegisterSingleton<IDataStoreFactory>(factory);
            // The sync API and the cache service are resolved from the container, so the test
            // calls Setup before any Device.
            var invoke = new PlatformInvoke<ISyncApi<InstrumentAnnotationModel>>(Mvx.IoCProvider.Resolve<IInstrumentAnnotationSyncApi>(), Mvx.IoCProvider.Resolve<IApiCacheService>());
            return (factory.GetDataStore<InstrumentAnnotationDataStore>(), new SyncService<InstrumentAnnotationDto, InstrumentAnnotationModel, ISyncApi<InstrumentAnnotationModel>>(invoke));
        }

        [Fact]
        public async Task AnnotationPushedByOneDeviceIsPulledByAnother()
        {
            CoreTestServices.Setup();
            Mvx.IoCProvider.RegisterSingleton<IMvxLogProvider>(new MvxSerilogLogProvider());
            Mvx.IoCProvider.RegisterSingleton<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IIdentityService>(new TestIdentity());
            // Sync talks to the server as the signed-in account, so a failed sign-in stops the
            // test here.
            Assert.True((await CoreTestServices.Authentication.LoginWithCredentials("anna@example.com", "violin123", null, CancellationToken.None)).IsSuccessful);
            // A new Guid keeps this annotation apart from any the account already holds.
            var id = Guid.NewGuid().ToString();

            var first = Device();
            await first.store.AddItemAsync(new InstrumentAnnotationDto
            {
                Id = id, ResourceRef = "in-bach-cello-1", Title = "Suite No. 1",
                Layers = new List<LayerDto> { new LayerDto { Id = "l1", Name = "Bowings", Bookmarks = new List<BookMarkDto> { new BookMarkDto { Id = "b1", PageNumber = 3 } } } }
            });
            // After PushAsync, the first store's own copy is marked IsSynced.
            await first.sync.PushAsync();
            Assert.True((await first.store.GetItemAsync(id)).IsSynced);

            var second = Device();
            // The second store starts empty, so the annotation can only arrive through PullAsync.
            // It is found by resource reference and then by id, because the account may hold
            // others.
            Assert.True((await second.sync.PullAsync()).IsSuccessful);
            var pulled = (await second.store.FindBy("in-bach-cello-1")).Single(a => a.Id == id);
            Assert.True(pulled.IsSynced);
            Assert.Equal("Suite No. 1", pulled.Title);
            // The nested layer and bookmark survive the round trip, down to page 3.
            Assert.Equal(3, pulled.Layers.Single(l => l.Name == "Bowings").Bookmarks.Single().PageNumber);
        }
    }
}
