/*
 * Builds print service addresses from a base URI and exposes two fixed page counts.
 */
namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class PrintApiSettings : IPrintApiSettings
    {
        private const string CoverPath = "v1/print/preview/";
        private const string CheckoutPath = "payment/stripe?sessionId=";

        public string PreviewCoverPath { get; }
        public string StripeCheckoutPage { get; }
        public int PrepageCount => 2;
        public int RangeViewCount => 10;

        public PrintApiSettings(string printServiceUri)
        {
            // Plain concatenation, so the base needs its trailing slash; for example "svc/" gives
            // "svc/v1/print/preview/".
            PreviewCoverPath = $"{printServiceUri}{CoverPath}";
            StripeCheckoutPage = $"{printServiceUri}{CheckoutPath}";
        }
    }
}
