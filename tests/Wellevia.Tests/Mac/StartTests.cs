using System;
using System.IO;
using System.Threading;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac;
using Wellevia.Tests.Core;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Runs the program from its own Main, on a thread of its own, against the server stand-in.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsSignInAndSignInOpensDiscover()
        {
            var home = Path.Combine(Path.GetTempPath(), "wellevia-start-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, "config")).FullName);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "data")).FullName);
            foreach (var key in new[] { UserDefaultsKey.ApiUrl, UserDefaultsKey.IdentityServerUrl, UserDefaultsKey.PrintUrl, UserDefaultsKey.OneSignalUrl })
                NSUserDefaults.StandardUserDefaults.SetString(CoreTestServices.ApiUrl, key);

            var main = new Thread(() => typeof(Setup).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
            main.Start();
            try
            {
                var login = WaitForViewModel<CustomLoginViewModel>();
                // Typing and clicking happen on the app's main thread, as they would in the window.
                OnMainThread(() =>
                {
                    login.Email = "anna@example.com";
                    login.Password = "wrong";
                    login.LoginCommand.Execute(null);
                });
                Thread.Sleep(1500);
                Assert.IsType<CustomLoginViewModel>(CurrentViewModel());

                OnMainThread(() =>
                {
                    login.Password = "violin123";
                    login.LoginCommand.Execute(null);
                });
                WaitForViewModel<MainViewModel>();
            }
            finally
            {
                OnMainThread(() => NSApplication.SharedApplication.Terminate(null));
                Assert.True(main.Join(TimeSpan.FromSeconds(20)));
            }
        }

        private static void OnMainThread(Action action)
            => NSApplication.SharedApplication.BeginInvokeOnMainThread(action);

        private static object CurrentViewModel()
            => (NSApplication.SharedApplication.MainWindow?.ContentViewController as MvvmCross.Platforms.Mac.Views.IMvxMacView)?.ViewModel;

        private static T WaitForViewModel<T>() where T : class
        {
            for (var i = 0; i < 300; i++)
            {
                if (CurrentViewModel() is T viewModel)
                    return viewModel;
                Thread.Sleep(100);
            }

            throw new TimeoutException($"{typeof(T).Name} was not shown; showing {CurrentViewModel()?.GetType().Name ?? "nothing"}");
        }
    }
}
