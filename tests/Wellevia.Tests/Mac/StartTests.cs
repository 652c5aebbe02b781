using System.Threading;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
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
            using var app = new MacApp();
            var login = app.WaitForViewModel<CustomLoginViewModel>();
            // Typing and clicking happen on the app's main thread, as they would in the window.
            app.OnMainThread(() =>
            {
                login.Email = "anna@example.com";
                login.Password = "wrong";
                login.LoginCommand.Execute(null);
            });
            Thread.Sleep(1500);
            Assert.IsType<CustomLoginViewModel>(app.CurrentViewModel);

            app.SignIn();
            Assert.IsType<MainViewModel>(app.CurrentViewModel);
        }
    }
}
