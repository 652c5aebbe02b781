// Stand-in for Plugin.InAppBilling (not served): the store's billing service.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public interface IInAppBilling
    {
        bool InTestingMode { get; set; }

        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(string[] productIds);

        /// <summary>The purchases the user owns.</summary>
        Task<IEnumerable<InAppBillingPurchase>> RestorePurchases(IInAppBillingVerifyPurchase verifyPurchase = null);

        /// <summary>Buys the product; throws <see cref="InAppBillingPurchaseException"/> when the purchase fails.</summary>
        Task<InAppBillingPurchase> PurchaseAsync(string productId, IInAppBillingVerifyPurchase verifyPurchase = null);
    }

    /// <summary>Checks a purchase's receipt before the purchase counts.</summary>
    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(IInAppBilling billing, string productId, string receipt, object transaction, InAppBillingPurchaseState state);
    }

    public abstract class BaseInAppBilling : IInAppBilling, System.IDisposable
    {
        public virtual bool InTestingMode { get; set; }

        public abstract Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(string[] productIds);

        public abstract Task<IEnumerable<InAppBillingPurchase>> RestorePurchases(IInAppBillingVerifyPurchase verifyPurchase = null);

        public abstract Task<InAppBillingPurchase> PurchaseAsync(string productId, IInAppBillingVerifyPurchase verifyPurchase = null);

        public void Dispose() => Dispose(true);

        /// <summary>Implementations release what they hold with the store.</summary>
        public virtual void Dispose(bool disposing) { }
    }
}
