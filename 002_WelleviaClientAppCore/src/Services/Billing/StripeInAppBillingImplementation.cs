using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public partial class StripeInAppBillingImplementation : BaseInAppBilling
    {
        /// <summary>
        /// Loads card-payment plans and their subscription state.
        /// </summary>
        private readonly IStripeService _stripeService;
        private readonly IReceiptManager _receiptManager;
        /// <summary>
        /// Opens the web checkout, since card payments do not go through the platform store.
        /// </summary>
        private readonly IWebPaymentService _webPaymentService;
        /// <summary>
        /// Supplies the links the checkout returns through.
        /// </summary>
        private readonly AppLinks _appLinks;

        public StripeInAppBillingImplementation(
            IStripeService stripeService,
            IReceiptManager receiptManager,
            IWebPaymentService webPaymentService,
            AppLinks appLinks)
        {
        }

        /// <summary>
        /// Overrides the plugin's testing flag; this class itself never reads it.
        /// </summary>
        public override bool InTestingMode { get; set; }
    }
}
