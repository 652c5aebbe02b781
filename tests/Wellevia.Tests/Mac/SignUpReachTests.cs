using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Sign-up is reached from the sign-in: Back to the sign-in step, its "Create an account" link,
    /// then the sign-up step's e-mail button opens the e-mail sign-up.
    /// </summary>
    public class SignUpReachTests
    {
        [Fact]
        public void CreateAnAccountLinkOfTheSignInStepLeadsToTheEmailSignUp()
        {
            using var app = new MacApp();
            app.WaitForViewModel<CustomLoginViewModel>();
            app.Click(app.Part<ViewWithCommand>(app.Part<OnboardingNavigationView>(app.Screen, "_navigationView"), "back"));
            app.WaitForViewModel<LoginStepAppleViewModel>();

            var link = app.Part<CustomAreaClickableTextField>(app.Part<InterimAuthView>(app.Screen, "_authView"), "txtFldLogin");
            Assert.Equal("Create an account ", app.Read(() => link.StringValue));
            // A click on the link's first letter, as the mouse gives it in window coordinates.
            app.OnMainThread(() =>
            {
                var origin = link.ConvertPointFromView(new CGPoint(0, 0), null);
                link.MouseDown(new NSEvent { LocationInWindow = new CGPoint(1 - origin.X, 1 - origin.Y) });
            });

            app.WaitForViewModel<SimpleSignUpStepViewModel>();
            app.Click(app.Part<ViewWithCommand>(app.Part<InterimAuthView>(app.Screen, "_authView"), "viewCommandSignupEmail"));
            app.WaitForViewModel<EmailSignUpViewModel>();
        }
    }
}
