using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public static class MacPlatformSettings
    {
        /// <summary>
        /// Purchases on the Mac go through Stripe, the store the shared Stripe payment settings name.
        /// </summary>
        private static readonly PlatformSettings Settings = new PlatformSettings
        {
            PaymentSettings = PaymentSettings.Stripe,
            PlatformIdentifier = "mac"
        };

        static MacPlatformSettings()
        {
            PaymentSettings.Stripe.StoreType = StoreType.Stripe;
        }

        public static PlatformSettings Value => Settings;
    }
}
