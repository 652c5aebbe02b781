/*
 * Walks the forgot-password flow through the running Mac app's views. An address is typed on the
 * sign-in screen before following the forgot link. A malformed address, an unknown one and a known
 * one are then submitted in turn. Each result is detected through text in the app's log. The two
 * failures must leave ForgotPasswordViewModel current. Only the known address sends the reset mail
 * and returns to sign-in.
 */
using AppKit;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Forgot password from the sign-in screen, typed and clicked through its views.
    /// </summary>
    public class ForgotPasswordTests
    {
        [Fact]
        public void ResetLinkIsSentForAKnownAddressAfterAMalformedOneIsRefused()
        {
            using var app = new MacApp();
            app.WaitForViewModel<CustomLoginViewModel>();
            var login = app.Screen;
            app.Type(app.Part<OnBoardingInputView>(login, "_emailInputView").EditField, "ben@example.com");
            app.Click(app.Part<NSView>(login, "_forgotPassword"));
            app.WaitForViewModel<ForgotPasswordViewModel>();

            var screen = app.Screen;
            var email = app.Part<OnBoardingInputView>(screen, "_emailInput").EditField;
            var submit = app.Part<NSView>(screen, "_submit");
            // "ben@example" has no top-level domain and is refused with the format message.
            app.Type(email, "ben@example");
            app.Click(submit);
            app.WaitUntil(() => app.Log.Contains("Please enter a valid e-mail address."), "the address error");
            Assert.IsType<ForgotPasswordViewModel>(app.CurrentViewModel);

            // An address no account has keeps the screen, saying so.
            app.Type(email, "nobody@example.com");
            app.Click(submit);
            // The unknown address is accepted by validation but rejected by the server's reply.
            app.WaitUntil(() => app.Log.Contains("There is no account with this e-mail address."), "the unknown address's error");
            Assert.IsType<ForgotPasswordViewModel>(app.CurrentViewModel);

            app.Type(email, "ben@example.com");
            app.Click(submit);
            app.WaitUntil(() => app.Log.Contains("We have sent you an e-mail to reset your password."), "the reset e-mail sent");
            // Success returns to the sign-in view model.
            app.WaitForViewModel<CustomLoginViewModel>();
        }
    }
}
