using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Popups;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The pricing reached from the app's own controls: the discover screen's ribbon and the
    /// subscription link.
    /// </summary>
    public class PricingRibbonTests
    {
        [Fact]
        public void TheRibbonsTrialLinkOpensThePricingWhoseCheckoutClosesUnpaid()
        {
            using var app = new MacApp();
            var discover = app.SignIn();

            // Anna has no subscription: the ribbon offers the trial.
            var ribbon = app.Part<RibbonView>(app.Screen, "ribbon");
            var link = app.Part<CustomAreaClickableTextField>(ribbon, "lblRibbon");
            app.WaitUntil(() => link.StringValue.Contains("Start trial"), "the ribbon's trial link");
            app.OnMainThread(() => link.MouseDown(new NSEvent { Type = NSEventType.LeftMouseDown }));
            app.WaitForViewModel<FlowAPricingViewModel>();

            // The yearly plan's discount against twelve months: 79.99 for 12 x 9.99.
            var discount = app.Part<NSTextField>(app.Screen, "yearlyDiscountLabel");
            app.WaitUntil(() => discount.StringValue == "33%", "the yearly discount");

            // The checkout page's close control ends the purchase unpaid.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "trialBtn"));
            var checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            app.Click(app.Part<ViewWithCommand>(checkout, "btnClose"));
            app.WaitUntil(() => app.Log.Contains("The payment for plan-monthly was not completed."), "the unpaid checkout's message");
            Assert.Empty(app.Read(() => app.Window.ActivePopups.OfType<WebViewPopup>().ToList()));
        }

        [Fact]
        public void TheCheckoutPagesSuccessRedirectClosesItAndCompletesTheUnpaidSession()
        {
            using var app = new MacApp();
            app.SignIn();
            AppLinkTests.Open(app, "wellevia://subscription");
            var pricing = app.WaitForViewModel<FlowAPricingViewModel>();
            app.WaitUntil(() => pricing.MonthlyPrice != null, "the plans");
            app.Click(app.Part<ViewWithCommand>(app.Screen, "trialBtn"));
            var checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            var completed = ServerLog.Count(@"POST \S+/v3/stripeSubscription/session/\S+/complete ");

            // The page goes to the checkout's success address: the popup closes and the session is
            // completed, which the server refuses, as it was never paid.
            var page = app.Part<WebKit.WKWebView>(checkout, "webView");
            app.OnMainThread(() => page.Url = new Foundation.NSUrl("https://scores.example/success?session_id=cs-1"));
            app.WaitUntil(() => app.Log.Contains("The subscription to plan-monthly was not activated."), "the unpaid session's message");
            Assert.True(ServerLog.Count(@"POST \S+/v3/stripeSubscription/session/\S+/complete ") > completed);
            Assert.Empty(app.Read(() => app.Window.ActivePopups.OfType<WebViewPopup>().ToList()));
        }

        [Fact]
        public void AfterAnEmailSignUpThePricingIsSkippedToDiscover()
        {
            using var app = new MacApp();
            app.WaitForViewModel<CustomLoginViewModel>();
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<FlowBSignUpStepViewModel, SignUpParams>(new SignUpParams { Flags = SignUpFlags.CanNavigateBack | SignUpFlags.CanSkip }));
            app.WaitForViewModel<FlowBSignUpStepViewModel>();
            app.Click(app.Part<NSView>(app.Screen, "_viewCommandSignupEmail"));
            app.WaitForViewModel<EmailSignUpViewModel>();
            var content = app.Part<EmailSignUpContentView>(app.Screen, "_contentView");
            var next = app.Part<NSView>(app.Screen, "_nextBth");
            app.Click(app.Read(() => content.CheckBox));
            app.Type(app.Part<OnBoardingInputView>(content, "_emailInputView").EditField, $"ida-{System.Guid.NewGuid():N}@example.com");
            app.Type(app.Part<OnBoardingSecuredInputView>(content, "_passwordInputView").EditField, "Oboe4ever");
            app.Type(app.Part<OnBoardingSecuredInputView>(content, "_repeatePasswordInputView").EditField, "Oboe4ever");
            app.Click(next);
            app.WaitUntil(() => content.CurrentStep == EmailSignUpStep.UserDetails, "the profile step");
            app.Type(app.Part<OnBoardingInputView>(content, "_nameInputView").EditField, "Ida");
            app.Click(next);

            // The new account's plan selection can be skipped to the discover screen.
            app.WaitFor(() => app.CurrentViewModel as BasePricingViewModel, "the plan selection");
            var bar = app.Part<OnboardingNavigationView>(app.Screen, "_navigationView");
            app.WaitUntil(() => bar.ShowSkip, "the skip control");
            app.Click(app.Part<ViewWithCommand>(bar, "skip"));
            app.WaitForViewModel<MainViewModel>();
            ServerLog.WaitUntilQuiet();
        }
    }
}
