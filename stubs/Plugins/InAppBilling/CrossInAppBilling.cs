// Stand-in for Plugin.InAppBilling (not served): billing that answers unpaid. The store offers no
// product and the user owns none; a purchase never succeeds. Only a test fills Products or Purchases.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new UnpaidInAppBilling();
    }

    public class UnpaidInAppBilling : BaseInAppBilling
    {
        /// <summary>What the store offers.</summary>
        public List<InAppBillingProduct> Products { get; } = new List<InAppBillingProduct>();

        /// <summary>What the user owns.</summary>
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        public override Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(string[] productIds)
            => Task.FromResult<IEnumerable<InAppBillingProduct>>(Products.Where(p => productIds.Contains(p.ProductId)).ToList());

        public override Task<IEnumerable<InAppBillingPurchase>> RestorePurchases(IInAppBillingVerifyPurchase verifyPurchase = null)
            => Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());

        /// <summary>Hands back a purchase the user already owns; any other purchase fails.</summary>
        public override Task<InAppBillingPurchase> PurchaseAsync(string productId, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            var owned = Purchases.FirstOrDefault(p => p.ProductId == productId && p.State == InAppBillingPurchaseState.Purchased);
            if (owned != null)
                return Task.FromResult(owned);
            if (Products.All(p => p.ProductId != productId))
                throw new InAppBillingPurchaseException(PurchaseError.InvalidProduct, $"The store does not offer {productId}.");
            throw new InAppBillingPurchaseException(PurchaseError.GeneralError, $"The purchase of {productId} was not completed.");
        }
    }
}
