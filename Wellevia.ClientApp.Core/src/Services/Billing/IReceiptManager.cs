/*
 * Contract for managing the store receipt: it extends the billing library's purchase-verification
 * interface with the current receipt, store identity and bundle id, plus operations to refresh,
 * update, set and assign the receipt.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public interface IReceiptManager : IInAppBillingVerifyPurchase
    {
        string AccountStoreName { get; }
        StoreType StoreType { get; }
        ReceiptModel Receipt { get; }
        Task<bool> AssignReceiptToUser(CancellationToken cancellationToken = default(CancellationToken));
        Task RefreshReceipt(CancellationToken cancellationToken = default(CancellationToken));
        Task UpdateLocalReceipt(CancellationToken cancellationToken = default(CancellationToken));
        void SetProductToVerify(InAppBillingProduct product);
        /// <summary>
        /// Unlike the other async members, SetLocalReceipt and CheckForStoredTransaction take no
        /// CancellationToken.
        /// </summary>
        Task SetLocalReceipt(ReceiptModel receipt);
        bool ReceiptIsUsedByOtherUser();
        string BundleId { get; }
        Task<bool> CheckForStoredTransaction();
    }
}
