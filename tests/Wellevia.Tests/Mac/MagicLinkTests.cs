/*
 * Follows the magic-link path from a failed sign-in in the running Mac app. A wrong password shows
 * the error text and leaves the magic-link button visible. The magic-link screen opens with the
 * sign-in address already filled in, and submitting it returns to sign-in. The test then takes the
 * link the server wrote to its log and opens it with the app, as a mail link would be. That must
 * land on the main screen with the profile whose user id is 1002.
 */
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The magic link offered after a wrong password: requested on its screen, then opened with the
    /// app as the mail's link would be, which signs in.
    /// </summary>
    public class MagicLinkTests
    {
        [Fact]
        public void WrongPasswordOffersTheMagicLinkWhoseTokenSignsIn()
        {
            using var app = new MacApp();
            app.WaitForViewModel<CustomLoginViewModel>();
            var login = app.Screen;
            app.Type(app.Part<OnBoardingInputView>(login, "_emailInputView").EditField, "ben@example.com");
            app.Type(app.Part<OnBoardingSecuredInputView>(login, "_passwordInputView").EditField, "piano999");
            app.Click(app.Part<NSView>(login, "_loginButton"));
            app.WaitUntil(() => app.Log.Contains("The e-mail address or password is incorrect."), "the wrong password");

            var magicLink = app.Part<NSView>(login, "_getMagicLink");
            // After the failed sign-in, the magic-link button must be shown.
            Assert.False(app.Read(() => magicLink.Hidden));
            app.Click(magicLink);
            app.WaitForViewModel<MagicLinkViewModel>();
            var screen = app.Screen;
            var email = app.Part<OnBoardingInputView>(screen, "_emailInput");
            // The address typed on the sign-in screen carries over to this screen.
            Assert.Equal("ben@example.com", app.Read(() => email.StringValue));
            app.Click(app.Part<NSView>(screen, "_submit"));
            app.WaitUntil(() => app.Log.Contains("Magic link sent"), "the magic link sent");
            app.WaitForViewModel<CustomLoginViewModel>();

            // The mail's link, opened with the app.
            var link = ServerLog.WaitFor(@"Magic link for ben@example\.com: (\S+)");
            AppLinkTests.Open(app, link);
            app.WaitForViewModel<MainViewModel>();
            var profiles = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            // The profile loads after navigation, so the wait uses ?. while it is still null.
            app.WaitUntil(() => profiles.Profile?.UserId == "1002", "Ben's profile");
        }
    }
}
