using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Wellevia.Tests.Mac;
using Xunit;

namespace Wellevia.Tests.Offline
{
    /// <summary>
    /// Runs the program from its own Main against the server stand-in, signs in, opens a part and
    /// stores it offline through the store item service the program registers.
    /// </summary>
    public class StoreOfflineTests
    {
        [Fact]
        public async Task OpenedPartIsQueuedForTheOfflineDownload()
        {
            using var app = new MacApp();
            var login = app.WaitForViewModel<CustomLoginViewModel>();
            app.OnMainThread(() =>
            {
                login.Email = "ben@example.com";
                login.Password = "piano456";
                login.LoginCommand.Execute(null);
            });
            app.WaitForViewModel<MainViewModel>();

            var storeItems = Mvx.IoCProvider.Resolve<IKdaStoreItemService>();
            var part = await storeItems.GetInstrumentEditionById("pt-bach-1004-vn");
            var opened = await storeItems.GetOrCreate(new InstrumentNavLink(part.Instrument, part.Edition), new KdaSettings());

            var result = await storeItems.QueueForDownload(new LinkModel { LinkType = LinkType.Instrument, ResourceRef = opened.Id });

            Assert.Equal(StoreResult.Success, result.Result);
            var stored = await Mvx.IoCProvider.Resolve<IKdaItemDataStore>().GetItemAsync(opened.Id);
            Assert.True(stored.IsOfflineAvailable);
            Assert.NotEqual((int)DownloadStatus.Error, stored.DownloadStatus);
            Assert.NotNull(stored.QueuedAt);
        }
    }
}
