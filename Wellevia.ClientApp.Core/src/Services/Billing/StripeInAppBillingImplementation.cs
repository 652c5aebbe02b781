/*
 * Implements the in-app billing plugin's interface on top of web checkout. Products are the
 * server's plans, filtered by id and priced in micros. A purchase creates a checkout session, has
 * the user pay on the checkout page through the web payment service, completes the session on the
 * server, and turns the returned receipt into an InAppBillingPurchase that an optional verifier
 * can still reject. Restoring reads the latest receipt through the shared receipt manager instead
 * of a store's purchase history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public partial class StripeInAppBillingImplementation : BaseInAppBilling
    {
        private readonly IStripeService _stripeService;
        private readonly IReceiptManager _receiptManager;
        private readonly IWebPaymentService _webPaymentService;
        private readonly AppLinks _appLinks;

        public StripeInAppBillingImplementation(
            IStripeService stripeService,
            IReceiptManager receiptManager,
            IWebPaymentService webPaymentService,
            AppLinks appLinks)
        {
            _stripeService = stripeService;
            _receiptManager = receiptManager;
            _webPaymentService = webPaymentService;
            _appLinks = appLinks;
        }

        public override bool InTestingMode { get; set; }

        /// <summary>
        /// The web plans with the requested ids, priced in micros like store products.
        /// </summary>
        public override async Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(string[] productIds)
        {
            // A null plan list counts as empty.
            var plans = await _stripeService.GetPlans() ?? Enumerable.Empty<PromotionPlanModel>();

            // Unknown ids are skipped, and results follow the order of the plan list, not
            // productIds. MicrosPrice is StripeAmount times StripeToMicros when StripeAmount is
            // set, and otherwise Amount times 1,000,000 cut down to a long; for example, an Amount
            // of 4.5 gives 4,500,000, and no amount gives 0. Name holds the plan's interval.
            return plans
                .Where(plan => productIds.Contains(plan.Id))
                .Select(plan => new InAppBillingProduct
                {
                    ProductId = plan.Id,
                    Name = plan.Interval,
                    LocalizedPrice = plan.AmountFormatted,
                    MicrosPrice = plan.StripeAmount.HasValue
                        ? plan.StripeAmount.Value * Utils.Constants.StripePayment.StripeToMicros
                        : (long)((plan.Amount ?? 0) * 1_000_000),
                    CurrencyCode = plan.Currency
                })
                .ToList();
        }

        /// <summary>
        /// Opens a checkout session for the plan, lets the user pay on the web page and completes
        /// the session; the purchase fails unless the server reports an active subscription with a
        /// receipt that the verifier accepts.
        /// </summary>
        public override async Task<InAppBillingPurchase> PurchaseAsync(string productId, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            // The session id is escaped into the checkout URL and later used again to complete the
            // same session.
            var session = await _stripeService.CreateCheckoutSession(productId);
            var checkoutUrl = $"{_appLinks.StripeCheckout}?{Utils.Constants.StripePayment.SessionIdParam}={Uri.EscapeDataString(session.CheckoutSessionId)}";

            var paymentResult = await _webPaymentService.PayAtWebPageEmbeded(checkoutUrl);
            // A null result or any non-success result throws, using the service's error message
            // when it has one, and the session is not completed on the server.
            if (paymentResult == null || paymentResult.ResultType != PaymentResultType.Success)
            {
                throw new InAppBillingPurchaseException(PurchaseError.GeneralError, paymentResult?.ErrorMessage ?? $"The payment for {productId} was not completed.");
            }

            // Paying on the page is not enough: the server must report the subscription as Active
            // and return a receipt.
            var response = await _stripeService.CompleteCheckoutSession(session.CheckoutSessionId);
            if (response?.Receipt == null || response.Status != StripeSubscriptionStatus.Active)
            {
                throw new InAppBillingPurchaseException(PurchaseError.GeneralError, $"The subscription to {productId} was not activated.");
            }

            // Id falls back to the session id when the receipt has no transaction id. The
            // receipt's data becomes the purchase token, which the verifier gets as its receipt
            // argument.
            var purchase = new InAppBillingPurchase
            {
                Id = response.Receipt.TransactionId ?? session.CheckoutSessionId,
                ProductId = productId,
                TransactionDateUtc = response.Receipt.StartDate,
                State = InAppBillingPurchaseState.Purchased,
                PurchaseToken = response.Receipt.Data
            };

            // The purchase itself is passed as the transaction, so ReceiptManager.VerifyPurchase
            // takes its Id as the transaction id. With no verifier, the purchase is returned
            // unchecked.
            if (verifyPurchase != null && !await verifyPurchase.VerifyPurchase(this, productId, purchase.PurchaseToken, purchase, purchase.State))
            {
                throw new InAppBillingPurchaseException(PurchaseError.GeneralError, $"The receipt for {productId} could not be verified.");
            }

            return purchase;
        }

        /// <summary>
        /// Web subscriptions live on the server, so the user's latest receipt from there stands in
        /// for the store's purchase list.
        /// </summary>
        public override async Task<IEnumerable<InAppBillingPurchase>> RestorePurchases(IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            // This replaces whatever receipt the shared manager held with the server's latest one,
            // even when that is null.
            await _receiptManager.RefreshReceipt();
            var receipt = _receiptManager.Receipt;

            // With no receipt, or a receipt from another store, there are no web purchases to
            // restore.
            if (receipt == null || receipt.Type != StoreType.Stripe)
            {
                return Enumerable.Empty<InAppBillingPurchase>();
            }

            return new[]
            {
                new InAppBillingPurchase
                {
                    // At most one purchase is returned. A receipt in any state other than Valid is
                    // reported as Failed instead of being dropped.
                    Id = receipt.TransactionId,
                    ProductId = receipt.ProductId,
                    TransactionDateUtc = receipt.StartDate,
                    State = receipt.State == ReceiptState.Valid ? InAppBillingPurchaseState.Purchased : InAppBillingPurchaseState.Failed,
                    PurchaseToken = receipt.Data
                }
            };
        }
    }
}
