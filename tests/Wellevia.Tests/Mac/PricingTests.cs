using System.Linq;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The FlowA pricing screen of the running program, against the server stand-in's plans.
    /// </summary>
    public class PricingTests
    {
        [Fact]
        public async Task PlansAreShownAndTheirPurchaseDoesNotGoThrough()
        {
            using var app = new MacApp();
            app.SignIn();
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<FlowAPricingViewModel, PricingParams>(new PricingParams()));
            var pricing = app.WaitForViewModel<FlowAPricingViewModel>();
            var screen = app.Screen;

            // The plans come from the server: each price shows in its plan.
            var monthlyPrice = app.Part<NSTextField>(screen, "monthlyPlanPrice");
            var yearlyPrice = app.Part<NSTextField>(screen, "yearlyPlanPrice");
            app.WaitUntil(() => !string.IsNullOrEmpty(monthlyPrice.StringValue) && !string.IsNullOrEmpty(yearlyPrice.StringValue), "the plans' prices");
            Assert.Contains("9.99", app.Read(() => monthlyPrice.StringValue));
            Assert.Contains("79.99", app.Read(() => yearlyPrice.StringValue));

            // The monthly plan is chosen and its free trial started: the checkout page is closed
            // unpaid.
            app.Click(app.Part<ViewWithCommand>(screen, "monthlyPlanBtn"));
            Assert.Equal(SubscriptionType.Monthly, pricing.SelectedSubscriptionType);
            var trial = app.Part<ViewWithCommand>(screen, "trialBtn");
            Assert.Equal(pricing.FreeTrialDaysLabel, app.Read(() => trial.AccessibilityLabel));
            app.Click(trial);
            var checkout = app.WaitFor(() => app.Window.ActivePopups.OfType<WebViewPopup>().FirstOrDefault(), "the checkout page");
            app.OnMainThread(() => checkout.ClosePopup(false));

            app.WaitUntil(() => app.Log.Contains("Dialog \"Error\""), "the purchase's error");
            Assert.Same(pricing, app.CurrentViewModel);
            Assert.False(await Mvx.IoCProvider.Resolve<IBillingService>().UserHasValidSubscriptions());
        }
    }
}
