using System.Globalization;
using Foundation;

namespace Wellevia.ClientApp.Mac.LocalizationService
{
    /// <summary>
    /// Formats values for the user's region.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// The price in the currency format of the current culture, such as "$4.99".
        /// </summary>
        public static string LocalizeFormattedPrice(NSDecimalNumber price)
        {
            return price.NSDecimalValue.ToString("C", CultureInfo.CurrentCulture);
        }
    }
}
