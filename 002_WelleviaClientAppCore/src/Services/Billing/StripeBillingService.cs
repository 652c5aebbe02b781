using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    /// <summary>
    /// Billing service for card subscriptions paid through web checkout instead of the store.
    /// </summary>
    public class StripeBillingService : BillingService
    {
        private readonly IStripeService _stripeService;

        /// <summary>
        /// Billing backend used in place of the platform store plugin.
        /// </summary>
        protected override IInAppBilling CurrentCrossInAppBilling { get; }

        public override string StoreName { get; }

        /// <summary>
        /// Gates whether purchase flows are offered at all.
        /// </summary>
        protected override bool BillingIsSupported { get; }
    }
}
