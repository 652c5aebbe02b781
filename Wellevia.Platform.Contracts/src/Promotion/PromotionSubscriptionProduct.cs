namespace Wellevia.Platform.Contracts.Promotion
{
    /// <summary>
    /// One subscription product as offered in a promotion. Price is a decimal, which keeps store
    /// prices exact, and it is read together with Currency and Country.
    /// </summary>
    public class PromotionSubscriptionProduct
    {
        /// <summary>
        /// Subscription product name
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Subscription product price according to the Apple App Store
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Price’s currency
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Country: https://developer.apple.com/contact/itunes-connect-international-ratings-tax-eu/
        /// </summary>
        public string Country { get; set; }
    }
}
