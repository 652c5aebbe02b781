// Stand-in for Plugin.InAppBilling (not served): a product offered by the store.
namespace Plugin.InAppBilling
{
    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>The price as the store shows it, with its currency.</summary>
        public string LocalizedPrice { get; set; }

        /// <summary>The price in millionths of the currency unit.</summary>
        public long MicrosPrice { get; set; }

        /// <summary>ISO 4217 code, such as "USD".</summary>
        public string CurrencyCode { get; set; }
    }
}
