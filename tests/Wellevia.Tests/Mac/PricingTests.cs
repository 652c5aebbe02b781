using System.Linq;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The FlowA pricing screen of the running program, reached from the discover screen's ribbon,
    /// against the server stand-in's plans.
    /// </summary>
    public class PricingTests
    {
        [Fact]
        public async Task PlansAreShownAndTheirPurchaseDoesNotGoThrough()
        {
            using var app = new MacApp();
            app.SignIn();
            // Anna has no subscription: the ribbon offers the trial, and its link opens the pricing.
            var ribbon = app.Part<RibbonView>(app.Screen, "ribbon");
            var link = app.Part<CustomAreaClickableTextField>(ribbon, "lblRibbon");
            app.WaitUntil(() => link.StringValue.Contains("Start trial"), "the ribbon's trial link");
            app.OnMainThread(() => link.MouseDown(new NSEvent { Type = NSEventType.LeftMouseDown }));
            var pricing = app.WaitForViewModel<FlowAPricingViewModel>();
            var screen = app.Screen;

            // The plans come from the server: each price shows in its plan.
            var monthlyPrice = app.Part<NSTextField>(screen, "monthlyPlanPrice");
            var yearlyPrice = app.Part<NSTextField>(screen, "yearlyPlanPrice");
            app.WaitUntil(() => !string.IsNullOrEmpty(monthlyPrice.StringValue) && !string.IsNullOrEmpty(yearlyPrice.StringValue), "the plans' prices");
            Assert.Contains("9.99", app.Read(() => monthlyPrice.StringValue));
            Assert.Contains("79.99", app.Read(() => yearlyPrice.StringValue));
            // The yearly plan's discount against twelve months: 79.99 for 12 x 9.99.
            var discount = app.Part<NSTextField>(screen, "yearlyDiscountLabel");
            app.WaitUntil(() => discount.StringValue == "33%", "the yearly discount");

            // The monthly plan is chosen and its free trial started: the checkout page's close
            // control ends the purchase unpaid.
            app.Click(app.Part<ViewWithCommand>(screen, "monthlyPlanBtn"));
            Assert.Equal(SubscriptionType.Monthly, pricing.SelectedSubscriptionType);
            var trial = app.Part<ViewWithCommand>(screen, "trialBtn");
            Assert.Equal(pricing.FreeTrialDaysLabel, app.Read(() => trial.AccessibilityLabel));
            app.Click(trial);
            var checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            app.Click(app.Part<ViewWithCommand>(checkout, "btnClose"));

            app.WaitUntil(() => app.Log.Contains("Dialog \"Error\""), "the purchase's error");
            app.WaitUntil(() => app.Log.Contains("The payment for plan-monthly was not completed."), "the unpaid checkout's message");
            Assert.Empty(app.Read(() => app.Window.ActivePopups.OfType<WebViewPopup>().ToList()));
            Assert.Same(pricing, app.CurrentViewModel);
            Assert.False(await Mvx.IoCProvider.Resolve<IBillingService>().UserHasValidSubscriptions());

            // Again, the page goes to the checkout's cancel address: the purchase ends as a closed
            // checkout does, its message is not the address.
            app.Click(trial);
            checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            var cancelled = app.Part<WebKit.WKWebView>(checkout, "webView");
            app.OnMainThread(() => cancelled.Url = new Foundation.NSUrl("https://scores.example/canceled"));
            app.WaitUntil(() => app.Log.Split("Dialog \"Error\": The payment for plan-monthly was not completed.").Length == 3, "the cancelled checkout's message");
            Assert.DoesNotContain("Dialog \"Error\": https://", app.Log);

            // Again, the page goes to the checkout's success address: the popup closes and the
            // session is completed, which the server refuses, as it was never paid.
            app.Click(trial);
            checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            var completed = ServerLog.Count(@"POST \S+/v3/stripeSubscription/session/\S+/complete ");
            var page = app.Part<WebKit.WKWebView>(checkout, "webView");
            app.OnMainThread(() => page.Url = new Foundation.NSUrl("https://scores.example/success?session_id=cs-1"));
            app.WaitUntil(() => app.Log.Contains("The subscription to plan-monthly was not activated."), "the unpaid session's message");
            Assert.True(ServerLog.Count(@"POST \S+/v3/stripeSubscription/session/\S+/complete ") > completed);
            Assert.Empty(app.Read(() => app.Window.ActivePopups.OfType<WebViewPopup>().ToList()));
        }
    }
}
