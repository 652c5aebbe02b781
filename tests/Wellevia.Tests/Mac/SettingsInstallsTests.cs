using System;
using System.Linq;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Two installs of one user share one settings entry: the second install's sign-in pulls the
    /// entry the first one stored, which wins over the defaults, and neither install adds another
    /// entry, locally or on the server.
    /// </summary>
    public class SettingsInstallsTests
    {
        [Fact]
        public void ASecondInstallKeepsTheStoredSettingsEntry()
        {
            using (var first = new MacApp())
            {
                first.SignIn("ben@example.com", "piano456");
                ServerLog.WaitUntilQuiet();
                var speed = OpenSettingsSpeed(first);
                first.OnMainThread(() =>
                {
                    speed.IntValue = 60;
                    speed.PerformClick(null);
                });
                first.OpenYou();
                first.Click(first.Window.BtnContextMenu);
                first.Pick("Logout");
                first.WaitForViewModel<CustomLoginViewModel>();
                ServerLog.WaitUntilQuiet();
            }

            using var second = new MacApp();
            second.SignIn("ben@example.com", "piano456");
            ServerLog.WaitUntilQuiet();
            var secondSpeed = OpenSettingsSpeed(second);
            Assert.Equal(60, second.Read(() => (int)secondSpeed.IntValue));

            var local = Mvx.IoCProvider.Resolve<IUserProfileDataStore>().GetAll(UserProfileEntryTypes.UserSettings).Result;
            Assert.Single(local);
            var stored = Mvx.IoCProvider.Resolve<IUserProfileSyncApi>().Pull(DateTime.MinValue).Result.Data
                .Where(entry => entry.EntryType == UserProfileEntryTypes.UserSettings).ToList();
            Assert.Equal(local[0].Id, Assert.Single(stored).Id);
        }

        private static NSSlider OpenSettingsSpeed(MacApp app)
        {
            var you = app.OpenYou();
            app.Click(app.Window.BtnContextMenu);
            app.Pick("Settings");
            app.WaitForViewModel<SettingsViewModel>();
            return app.Part<NSSlider>(app.Screen, "scoreViewerFullWidthScrollSpeedSlider");
        }
    }
}
