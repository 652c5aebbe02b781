using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Logging out from the You tab's menu, clicked through the views.
    /// </summary>
    public class LogoutTests
    {
        [Fact]
        public void LogoutFromTheYouTabClearsTheSessionAndShowsTheSignIn()
        {
            using var app = new MacApp();
            app.SignIn();
            var you = app.OpenYou();
            var settings = Mvx.IoCProvider.Resolve<IDeviceSettings>();
            app.OnMainThread(() => settings.VersionSkipped = "17.0.0");

            app.Click(app.Window.BtnContextMenu);
            app.Pick("Logout");

            app.WaitForViewModel<CustomLoginViewModel>();
            Assert.Null(Mvx.IoCProvider.Resolve<ITokenStorage>().Get().Result);
            Assert.Null(Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile);
            Assert.NotEqual("17.0.0", settings.VersionSkipped);
        }
    }
}
