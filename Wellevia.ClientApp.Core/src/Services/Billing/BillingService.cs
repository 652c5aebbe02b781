/*
 * Wraps the in-app billing plugin for subscriptions and ties each store purchase to the user's
 * account through ReceiptManager. A derived class supplies its store's subscription products
 * through GetSubscriptions. InitSubscriptionsInfoAsync then loads the store's product data into
 * _subscriptions, which the price and purchase methods read. Buying and restoring go through the
 * plugin, verify the receipt, and assign it to the user on the server. LookUpOrder instead asks
 * the server for a receipt by order id. InitSubscriptionsInfoAsync has to run first, or every
 * product lookup finds nothing and a purchase ends in the general error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Shared;
using Plugin.InAppBilling;
using Refit;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    /// <summary>
    /// Carries a billing call's value, its status and the store error together, so the caller gets
    /// all three from one return.
    /// </summary>
    public class BillingActionResult<T>
    {
        public T Result
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public BillingStatus Status
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public PurchaseError BillingError
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }

    public abstract class BillingService : IBillingService, IBillingPurchase, IBillingRestore, IapService.IIapService
    {
        protected readonly IMvxLog _log;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IKdaProcessor _kdaProcessor;
        private readonly ITokenStorage _tokenStorage;
        /// <summary>
        /// Store prices are given in micros, where one million micros make one unit of the
        /// currency.
        /// </summary>
        public const double MicrosPriceUnit = 1e6;
        /// <summary>
        /// Store product data filled by InitSubscriptionsInfoAsync, while _products holds the
        /// platform's own list that maps each subscription type to a product id.
        /// </summary>
        private readonly List<InAppBillingProduct> _subscriptions;
        private IList<SubscriptionProduct> _products;
        public IReceiptManager ReceiptManager { get; set; }

        public abstract string StoreName { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected abstract Task<IList<SubscriptionProduct>> GetSubscriptions();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BillingService(IDialogService dialogService, IReceiptManager receiptManager, IUserProfileManager userProfileManager, IKdaProcessor kdaProcessor, ITokenStorage tokenStorage)
        {
            _dialogService = dialogService;
            ReceiptManager = receiptManager;
            _userProfileManager = userProfileManager;
            _kdaProcessor = kdaProcessor;
            _tokenStorage = tokenStorage;
            // The log comes from the IoC container at construction, so IMvxLog has to be
            // registered by then; every call site still uses ?. on it.
            _log = Mvx.IoCProvider.Resolve<IMvxLog>();
            _subscriptions = new List<InAppBillingProduct>();
        }

        /// <summary>
        /// Derived classes can override this to supply another billing instance, and
        /// BillingIsSupported then follows whatever it returns.
        /// </summary>
        protected virtual IInAppBilling CurrentCrossInAppBilling
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return CrossInAppBilling.Current; }
        }

        protected virtual bool BillingIsSupported
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return CurrentCrossInAppBilling != null; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TrackBuyEvent(InAppBillingPurchase purchase, SubscriptionType type)
        {
            _log?.Info($"{StoreName}: bought {type} subscription {purchase.ProductId}, transaction {purchase.Id} at {purchase.TransactionDateUtc:u}");
        }

        /// <summary>
        /// Loads the store's products for the subscriptions this platform offers, so their prices
        /// can be shown. False when billing is not supported or the store offers none of them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<bool> InitSubscriptionsInfoAsync()
        {
            if (!BillingIsSupported)
            {
                return false;
            }

            // A null list from the derived class becomes empty, so the Select below never runs on
            // null.
            _products = await GetSubscriptions() ?? new List<SubscriptionProduct>();
            var productInfos = await CurrentCrossInAppBilling.GetProductInfoAsync(_products.Select(p => p.ProductId).ToArray());

            // The list is cleared before it is refilled, so repeated calls replace the products
            // rather than duplicate them.
            _subscriptions.Clear();
            _subscriptions.AddRange(productInfos ?? Enumerable.Empty<InAppBillingProduct>());

            return _subscriptions.Count > 0;
        }

        /// <summary>
        /// The store's subscription products that the user's receipt does not hold.
        /// </summary>
        public IList<InAppBillingProduct> UnsubscribedProducts
        {
            // With no receipt loaded, the comparison is null against each id, so every product
            // counts as unsubscribed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _subscriptions.Where(product => ReceiptManager?.Receipt?.ProductId != product.ProductId).ToList(); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InAppBillingProduct GetSubscriptionInfo(SubscriptionType type)
        {
            // Returns null when the products are not loaded yet, when the type is not offered, or
            // when the store did not return that product id.
            var productId = _products?.FirstOrDefault(p => p.Type == type)?.ProductId;
            return productId == null ? null : _subscriptions.FirstOrDefault(s => s.ProductId == productId);
        }

        /// <summary>
        /// The share saved by paying yearly instead of twelve months, from 0 to 1; 0 while either
        /// price is unknown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetYearlyDiscount()
        {
            var monthly = GetSubscriptionInfo(SubscriptionType.Monthly);
            var yearly = GetSubscriptionInfo(SubscriptionType.Yearly);

            if (monthly == null || yearly == null || monthly.MicrosPrice <= 0)
            {
                return 0;
            }

            // The micros unit cancels out. With 9,990,000 monthly and 79,990,000 yearly, the
            // result is 1 − 79.99 / 119.88 ≈ 0.333. A yearly price above twelve months would go
            // negative, so it is clamped to 0.
            return Math.Max(0, 1 - (yearly.MicrosPrice / MicrosPriceUnit) / (12 * monthly.MicrosPrice / MicrosPriceUnit));
        }

        /// <summary>
        /// The purchase counts only when the store completes it, the receipt is verified and the
        /// server assigns it to the user.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<ActionResult> BuySubscriptionAsync(SubscriptionType type)
        {
            var product = GetSubscriptionInfo(type);
            if (!BillingIsSupported || product == null)
            {
                return new ActionResult(new[] { AppResource.GeneralPurchaseError });
            }

            // ReceiptManager is told which product to expect before the plugin gets it for the
            // purchase call. This line assumes ReceiptManager is set, unlike UnsubscribedProducts,
            // which tolerates null.
            ReceiptManager.SetProductToVerify(product);

            try
            {
                var purchase = await CurrentCrossInAppBilling.PurchaseAsync(product.ProductId, ReceiptManager);
                // A cancelled or pending purchase, or one the plugin returns as null, ends in the
                // general error, before any logging or assignment.
                if (purchase == null || purchase.State != InAppBillingPurchaseState.Purchased)
                {
                    return new ActionResult(new[] { AppResource.GeneralPurchaseError });
                }

                TrackBuyEvent(purchase, type);

                // If the store charged but the server did not take the receipt, the user sees the
                // verify message rather than the general error. The local receipt is updated only
                // after assignment succeeds.
                if (!await ReceiptManager.AssignReceiptToUser())
                {
                    return new ActionResult(new[] { AppResource.VerifySubscription });
                }

                await ReceiptManager.UpdateLocalReceipt();

                return ActionResult.Succeeded;
            }
            catch (InAppBillingPurchaseException ex)
            {
                _log?.Warn($"{StoreName}: purchase of {product.ProductId} failed: {ex.PurchaseError} {ex.Message}");
                return new ActionResult(new[] { ex.Message });
            }
        }

        /// <summary>
        /// Asks the server for the user's latest receipt; only a valid one that has not expired
        /// counts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<bool> UserHasValidSubscriptions()
        {
            try
            {
                await ReceiptManager.RefreshReceipt();
            }
            catch (PlatformInvokeException ex)
            {
                // Without an answer from the server no subscription is known to be valid.
                _log?.Warn($"{StoreName}: the subscription could not be checked: {ex.Message}");
                return false;
            }

            var receipt = ReceiptManager.Receipt;

            // A receipt whose expiry equals the current UTC time already counts as expired.
            return receipt != null && receipt.State == ReceiptState.Valid && receipt.ExpiredAt > DateTime.UtcNow;
        }

        /// <summary>
        /// Takes the latest purchase the store reports, verifies its receipt and assigns it to
        /// the user.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<RestoreSubscriptionResult> RestoreAsync(bool suppressErrorDialogs = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            // When billing is unsupported the purchases are null, which leads to the
            // NoProductsPurchased result below.
            var purchases = BillingIsSupported
                ? await CurrentCrossInAppBilling.RestorePurchases(ReceiptManager)
                : null;
            // Only completed purchases count, and of those the one with the latest transaction
            // time is restored.
            var purchase = purchases?
                .Where(p => p.State == InAppBillingPurchaseState.Purchased)
                .OrderByDescending(p => p.TransactionDateUtc)
                .FirstOrDefault();

            if (purchase == null)
            {
                return new RestoreSubscriptionResult(PurchaseFetchResult.NoProductsPurchased, null, null);
            }

            // Cancellation is checked only once a purchase is found. After that the token reaches
            // only the assign call, so verification itself cannot be cancelled.
            cancellationToken.ThrowIfCancellationRequested();

            AssignReceiptResult assignResult;
            // Verification runs first. The other-user and expiry checks below read
            // ReceiptManager.Receipt, and they are reached only once verification has succeeded.
            // The first failing check decides the result.
            if (!await ReceiptManager.VerifyPurchase(CurrentCrossInAppBilling, purchase.ProductId, purchase.PurchaseToken, purchase, purchase.State))
            {
                assignResult = AssignReceiptResult.InvalidReceipt;
            }
            else if (ReceiptManager.ReceiptIsUsedByOtherUser())
            {
                assignResult = AssignReceiptResult.SubscriptionUsed;
            }
            else if (ReceiptManager.Receipt.ExpiredAt <= DateTime.UtcNow)
            {
                assignResult = AssignReceiptResult.ExpiredSubsciption;
            }
            else
            {
                assignResult = await ReceiptManager.AssignReceiptToUser(cancellationToken)
                    ? AssignReceiptResult.NoError
                    : AssignReceiptResult.UnknownError;
            }

            // Every outcome except NoError shows the same dialog unless the caller suppresses it.
            // The result is still Fetched and carries the receipt, so the caller can tell the
            // causes apart.
            if (assignResult != AssignReceiptResult.NoError && !suppressErrorDialogs)
            {
                await _dialogService.ShowError(AppResource.RestorePurchaseError);
            }

            return new RestoreSubscriptionResult(PurchaseFetchResult.Fetched, ReceiptManager.Receipt, assignResult);
        }

        /// <summary>
        /// Finds an order by its id on the server; the result tells whether the order already
        /// belongs to an account.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task<RestoreSubscriptionResult> LookUpOrder(string orderdId, StoreType storeType)
        {
            var subscriptionPlatform = Mvx.IoCProvider.Resolve<IPlatformInvoke<ISubscriptionApi>>();

            try
            {
                // A null receipt and a NotFound or BadRequest answer are both reported as
                // InvalidOrderId. Other failures propagate to the caller.
                var receipt = await subscriptionPlatform.Invoke2(api => api.GetReceiptWithOrderId(storeType, orderdId), maskCancelled: false);
                if (receipt == null)
                {
                    return new RestoreSubscriptionResult(PurchaseFetchResult.NoProductsPurchased, null, AssignReceiptResult.InvalidOrderId);
                }

                // An empty or missing UserId on the receipt means no account holds the order yet.
                return new RestoreSubscriptionResult(PurchaseFetchResult.Fetched, receipt,
                    string.IsNullOrEmpty(receipt.UserId) ? AssignReceiptResult.LookupUnassigned : AssignReceiptResult.LookupAssigned);
            }
            catch (PlatformInvokeException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound || ex.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                return new RestoreSubscriptionResult(PurchaseFetchResult.NoProductsPurchased, null, AssignReceiptResult.InvalidOrderId);
            }
        }
    }

    /// <summary>
    /// Holds a message, extra string pairs and a numeric status code, all set through public
    /// setters.
    /// </summary>
    public class LookupErrorModel
    {
        public string Message
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public Dictionary<string, string> AdditionalData
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public int StatusCode
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
