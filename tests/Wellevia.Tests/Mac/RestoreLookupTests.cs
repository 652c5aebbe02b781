/*
 * Opens the pricing screen by app link and uses its restore link twice. The first time restores,
 * which reports that no subscription was found and returns to the same pricing view model. The
 * second time opens the order look-up popup, which is tried with an empty ID and then a wrong one.
 * Messages are checked in the app's log and look-up requests in the server log.
 */
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Popups;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Restoring a subscription and looking an order up, from the pricing's restore link.
    /// </summary>
    public class RestoreLookupTests
    {
        [Fact]
        public void NothingIsRestoredAndAWrongOrderIdIsNotFound()
        {
            using var app = new MacApp();
            app.SignIn();
            AppLinkTests.Open(app, "wellevia://subscription");
            var pricing = app.WaitForViewModel<FlowAPricingViewModel>();
            var restoreLink = app.Part<CustomAreaClickableTextField>(app.Screen, "txtFldRestoreSubscription");

            // Anna has bought nothing: the restore says so.
            app.OnMainThread(() => restoreLink.MouseDown(new NSEvent { Type = NSEventType.LeftMouseDown }));
            app.WaitForViewModel<RestoreSubscriptionStepViewModel>();
            app.Click(app.Part<RoundedButton>(app.Screen, "_restoreBtn"));
            app.WaitUntil(() => app.Log.Contains("No subscription was found."), "the restore's message");
            // The same pricing view model instance comes back, not a new one.
            app.WaitUntil(() => app.CurrentViewModel == pricing, "the pricing again");

            // The order look-up: an empty order ID is asked for, a wrong one is not found.
            app.OnMainThread(() => restoreLink.MouseDown(new NSEvent { Type = NSEventType.LeftMouseDown }));
            app.WaitForViewModel<RestoreSubscriptionStepViewModel>();
            app.Click(app.Part<RoundedButton>(app.Screen, "_lookupOrderBtn"));
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<LookupOrderPopupView>().FirstOrDefault(), "the order look-up");
            var lookup = app.Part<RoundedButton>(popup, "_btnLookupOrder");
            app.Click(lookup);
            app.WaitUntil(() => app.Log.Contains("Please enter your order ID."), "the missing order ID's message");

            // Requests are counted only after the empty attempt, so the later assertion shows that
            // the typed ID sent a request of its own.
            var looked = ServerLog.Count(@"GET \S+/v3/subscription/\S+/lookup/");
            app.Type(app.Part<RoundedTextField>(popup, "OrderTextField"), "ord-none");
            app.Click(lookup);
            app.WaitUntil(() => app.Log.Contains("This order ID is not valid."), "the wrong order ID's message");
            Assert.True(ServerLog.Count(@"GET \S+/v3/subscription/\S+/lookup/ord-none") > looked);
            // After the wrong ID the popup is still among the active popups.
            Assert.Contains(popup, app.Read(() => app.Window.ActivePopups.ToList()));
        }
    }
}
