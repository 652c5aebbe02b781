/*
 * Keeps the current subscription receipt. VerifyPurchase builds a receipt from a store purchase,
 * records its transaction id in a local data store and asks the subscription server to validate
 * it; Receipt is replaced only when the server says it is valid. Receipt can also be loaded from
 * the server with RefreshReceipt or UpdateLocalReceipt, or set with SetLocalReceipt, and the last
 * two also save it in the user profile. AssignReceiptToUser and ReceiptIsUsedByOtherUser work on
 * whichever receipt is currently held. The store type and bundle id come from the payment settings
 * at construction.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public partial class ReceiptManager : IReceiptManager, IInAppBillingVerifyPurchase
    {
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;
        private readonly IPlatformInvoke<ISubscriptionApi> _subscriptionPlatform;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IDataStore<TransactionStoreItem> _transactionDataStore;

        /// <summary>
        /// Set by SetProductToVerify before a purchase. VerifyPurchase falls back to it for the
        /// product id and takes the price and currency from it, so those stay null if it was never
        /// set.
        /// </summary>
        private InAppBillingProduct _product;

        public ReceiptManager(
            IDialogService dialogService, IPlatformInvoke<ISubscriptionApi> subscriptionPlatform,
            IUserProfileManager userProfileManager, IDataStore<TransactionStoreItem> transactionDataStore,
            PlatformSettings platformSettings
        )
        {
            _dialogService = dialogService;
            _subscriptionPlatform = subscriptionPlatform;
            _userProfileManager = userProfileManager;
            _transactionDataStore = transactionDataStore;
            StoreType = platformSettings.PaymentSettings.StoreType;
            BundleId = platformSettings.PaymentSettings.BundleId;
            // This is the enum name of the store type; for example, StoreType.Stripe gives
            // "Stripe".
            AccountStoreName = StoreType.ToString();
        }

        public StoreType StoreType { get; protected set; }

        public string BundleId { get; protected set; }

        public string AccountStoreName { get; protected set; }

        public ReceiptModel Receipt { get; private set; }

        public void SetProductToVerify(InAppBillingProduct product)
        {
            _product = product;
        }

        /// <summary>
        /// The server validates the store's receipt; only a receipt it reports as valid lets the
        /// purchase count. The transaction is kept so it can be checked again later.
        /// </summary>
        public async Task<bool> VerifyPurchase(IInAppBilling billing, string productId, string receipt, object transaction, InAppBillingPurchaseState state)
        {
            // Any other state is rejected before anything is stored or sent to the server.
            if (state != InAppBillingPurchaseState.Purchased)
            {
                return false;
            }

            // Uses the plugin purchase's Id when the transaction is an InAppBillingPurchase, and
            // its ToString otherwise. A null transaction gives a null id, so nothing is stored.
            var transactionId = (transaction as InAppBillingPurchase)?.Id ?? transaction?.ToString();
            var receiptModel = new ReceiptModel
            {
                BundleId = BundleId,
                ProductId = productId ?? _product?.ProductId,
                TransactionId = transactionId,
                Data = receipt,
                Type = StoreType,
                UserId = _userProfileManager.Profile?.UserId,
                LocalizedPrice = _product?.LocalizedPrice,
                Currency = _product?.CurrencyCode
            };

            // The transaction is recorded before the server validates it, so it stays stored even
            // when validation fails. Id and TransactionId are equal, so the same transaction
            // updates one record instead of adding another.
            if (transactionId != null)
            {
                await _transactionDataStore.AddOrUpdateItemAsync(new TransactionStoreItem { Id = transactionId, TransactionId = transactionId });
            }

            var validatedReceipt = await _subscriptionPlatform.Invoke2(api => api.GetValidatedReceipt(receiptModel), maskCancelled: false);
            // A null reply or any state other than Valid fails the check and leaves the previously
            // held Receipt unchanged.
            if (validatedReceipt == null || validatedReceipt.State != ReceiptState.Valid)
            {
                return false;
            }

            Receipt = validatedReceipt;
            return true;
        }

        /// <summary>
        /// Only a receipt this device verified or loaded can be assigned.
        /// </summary>
        public async Task<bool> AssignReceiptToUser(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (Receipt == null)
            {
                return false;
            }

            try
            {
                // Returns the server's answer. A PlatformInvokeException becomes false after a
                // warning, and any other exception propagates.
                return await _subscriptionPlatform.Invoke2(api => api.Assign(Receipt, cancellationToken));
            }
            catch (PlatformInvokeException ex)
            {
                _log?.Warn($"Receipt could not be assigned: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Loads the user's most recent subscription receipt from the server.
        /// </summary>
        public async Task RefreshReceipt(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Replaces Receipt with whatever the server returns, including null, so a previously
            // verified receipt can be cleared.
            Receipt = await _subscriptionPlatform.Invoke2(api => api.GetMostRecentSubsciption(cancellationToken));
        }

        public async Task UpdateLocalReceipt(CancellationToken cancellationToken = default(CancellationToken))
        {
            await RefreshReceipt(cancellationToken);
            // Saves the refreshed value locally, even when it is null.
            await _userProfileManager.SaveSubscriptionReceiptLocal(Receipt);
        }

        public async Task SetLocalReceipt(ReceiptModel receipt)
        {
            Receipt = receipt;
            await _userProfileManager.SaveSubscriptionReceiptLocal(receipt);
        }

        public bool ReceiptIsUsedByOtherUser()
        {
            var userId = _userProfileManager.Profile?.UserId;
            // True only when the receipt has an owner who differs from the current user. With no
            // profile, userId is null, so any owned receipt counts as another user's.
            return Receipt?.UserId != null && Receipt.UserId != userId;
        }

        public async Task<bool> CheckForStoredTransaction()
        {
            var transactions = await _transactionDataStore.GetItemsAsync();
            // True when the data store holds at least one transaction, such as the ones
            // VerifyPurchase records.
            return transactions.Any();
        }
    }
}
