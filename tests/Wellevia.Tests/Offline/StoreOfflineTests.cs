using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Wellevia.Tests.Core;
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
            var home = Path.Combine(Path.GetTempPath(), "wellevia-offline-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, "config")).FullName);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "data")).FullName);
            foreach (var key in new[] { UserDefaultsKey.ApiUrl, UserDefaultsKey.IdentityServerUrl, UserDefaultsKey.PrintUrl, UserDefaultsKey.OneSignalUrl })
                NSUserDefaults.StandardUserDefaults.SetString(CoreTestServices.ApiUrl, key);

            var main = new Thread(() => typeof(Setup).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
            main.Start();
            try
            {
                var login = WaitForViewModel<CustomLoginViewModel>();
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
                {
                    login.Email = "ben@example.com";
                    login.Password = "piano456";
                    login.LoginCommand.Execute(null);
                });
                WaitForViewModel<MainViewModel>();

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
            finally
            {
                // Signed out again, so a later start shows the sign-in screen.
                await Mvx.IoCProvider.Resolve<ITokenStorage>().Delete();
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() => NSApplication.SharedApplication.Terminate(null));
                Assert.True(main.Join(TimeSpan.FromSeconds(20)));
            }
        }

        private static T WaitForViewModel<T>() where T : class
        {
            for (var i = 0; i < 300; i++)
            {
                if ((NSApplication.SharedApplication.MainWindow?.ContentViewController as MvvmCross.Platforms.Mac.Views.IMvxMacView)?.ViewModel is T viewModel)
                    return viewModel;
                Thread.Sleep(100);
            }

            throw new TimeoutException($"{typeof(T).Name} was not shown");
        }
    }
}
