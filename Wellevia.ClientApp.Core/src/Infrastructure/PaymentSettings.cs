using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class PaymentSettings
    {
        /// <summary>
        /// Shared instance starting with default values; callers set its properties before use.
        /// </summary>
        public static PaymentSettings Stripe { get; } = new PaymentSettings();

        /// <summary>
        /// iOS & Android : Xamarin.Essentials.AppInfo.PackageName
        /// </summary>
        public string BundleId { get; set; }

        /// <summary>
        /// Which payment store handles purchases on this platform.
        /// </summary>
        public StoreType StoreType { get; set; }

        /// <summary>
        /// as defined on PGS <see cref="Wellevia.Shared.Constants.AccountStoreName"/>
        /// <para/>
        /// valid values: <see cref="Wellevia.Shared.Constants.AccountStoreName.Windows"/>,<see cref="Wellevia.Shared.Constants.AccountStoreName.Web"/>  or  <see cref="Wellevia.Shared.Constants.AccountStoreName.Phone"/>
        /// </summary>
        public string AccountStoreName { get; set; }

        /// <summary>
        /// Custom "Restore" button on account page
        /// </summary>
        public bool AllowSubscriptionRestore { get; set; }

        /// <summary>
        /// At SubscriptionPlansView
        /// </summary>
        public bool CanSubscribeWithoutAccount { get; set; }

    }
}
