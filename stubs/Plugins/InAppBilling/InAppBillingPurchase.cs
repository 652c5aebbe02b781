// Stand-in for Plugin.InAppBilling (not served): a purchase made in the store.
using System;

namespace Plugin.InAppBilling
{
    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }

        public DateTime TransactionDateUtc { get; set; }

        public InAppBillingPurchaseState State { get; set; }

        public string PurchaseToken { get; set; }
    }

    public enum InAppBillingPurchaseState
    {
        Purchased,
        Failed
    }
}
