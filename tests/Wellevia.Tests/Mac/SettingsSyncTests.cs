using System.Linq;
using MvvmCross;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// A settings change reaches the server: the sign-in syncs the user's data, the changed
    /// settings entry is pushed again (here by the log-out's sync), and the next sign-in pulls it.
    /// </summary>
    public class SettingsSyncTests
    {
        [Fact]
        public void AChangedScrollSpeedIsPushedToTheServer()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            var you = app.OpenYou();
            app.Click(app.Window.BtnContextMenu);
            app.Pick("Settings");
            var settings = app.WaitForViewModel<SettingsViewModel>();
            app.OnMainThread(() => settings.FullWidthScoreScrollSpeedSliderCurrentValue = 0.6);
            you = app.OpenYou();

            app.Click(app.Window.BtnContextMenu);
            app.Pick("Logout");
            app.WaitForViewModel<CustomLoginViewModel>();
            ServerLog.WaitUntilQuiet();

            app.SignIn("ben@example.com", "piano456");
            var entries = Mvx.IoCProvider.Resolve<IUserProfileDataStore>().GetAll(UserProfileEntryTypes.UserSettings).Result;
            Assert.Contains(entries, entry => entry.Data.Contains("\"FullWidthScoreScrollSpeedMultiplier\":0.6"));
        }
    }
}
