/*
 * Groups a platform's payment settings with its platform identifier string.
 */
namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class PlatformSettings
    {
        public PaymentSettings PaymentSettings { get; set; }
        public string PlatformIdentifier { get; set; }
    }
}
