using System.Threading;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// After a logout the sign-in stays: Back does not return to the previous user's screens, the
    /// tabs don't work on it, and the user's settings are gone.
    /// </summary>
    public class LogoutHistoryTests
    {
        [Fact]
        public void BackAfterLogoutStaysOnTheSignIn()
        {
            using var app = new MacApp();
            app.SignIn();
            var window = app.Window;
            var you = app.OpenYou();
            var settings = Mvx.IoCProvider.Resolve<IUserSettingsService>();
            app.OnMainThread(() => settings.FullWidthScoreScrollSpeedMultiplier = 0.3);

            app.Click(window.BtnContextMenu);
            app.Pick("Logout");
            var login = app.WaitForViewModel<CustomLoginViewModel>();
            Assert.False(app.Read(() => window.BtnTabYou.Enabled));
            Assert.Equal(1.0, settings.FullWidthScoreScrollSpeedMultiplier);

            app.OnMainThread(() => window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(window.SegmentControlBackForward);
            Thread.Sleep(500);
            Assert.Same(login, app.CurrentViewModel);
        }
    }
}
