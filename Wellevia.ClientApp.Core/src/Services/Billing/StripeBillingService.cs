/*
 * A billing service for web subscriptions, built on the shared BillingService base. It plugs in
 * StripeInAppBillingImplementation as the in-app billing backend, reports "Stripe" as its store
 * name and always reports billing as supported. Its subscription products come from the plans that
 * IStripeService fetches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public class StripeBillingService : BillingService
    {
        private readonly IStripeService _stripeService;

        public StripeBillingService(IDialogService dialogService, IReceiptManager receiptManager, IUserProfileManager userProfileManager,
            IKdaProcessor kdaProcessor, ITokenStorage tokenStorage, IStripeService stripeService, IWebPaymentService webPaymentService, AppLinks appLinks)
            : base(dialogService, receiptManager, userProfileManager, kdaProcessor, tokenStorage)
        {
            _stripeService = stripeService;
            // The same receipt manager goes to both the base class and the billing implementation,
            // so a receipt refreshed during a restore is the one the base sees.
            CurrentCrossInAppBilling = new StripeInAppBillingImplementation(stripeService, receiptManager, webPaymentService, appLinks);
            StoreName = StoreType.Stripe.ToString();
            BillingIsSupported = true;
        }

        protected override IInAppBilling CurrentCrossInAppBilling { get; }

        public override string StoreName { get; }

        protected override bool BillingIsSupported { get; }

        /// <summary>
        /// Each web plan is a subscription product; yearly plans are told apart by their interval.
        /// </summary>
        protected override async Task<IList<SubscriptionProduct>> GetSubscriptions()
        {
            var plans = await _stripeService.GetPlans();

            // A null plan list gives an empty list. An interval of "year", in any letter case,
            // maps to Yearly, and every other interval, including null, maps to Monthly.
            return (plans ?? Enumerable.Empty<PromotionPlanModel>())
                .Select(plan => new SubscriptionProduct
                {
                    ProductId = plan.Id,
                    Type = string.Equals(plan.Interval, "year", StringComparison.OrdinalIgnoreCase) ? SubscriptionType.Yearly : SubscriptionType.Monthly
                })
                .ToList();
        }
    }
}
