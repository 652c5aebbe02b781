using System;
using Foundation;

namespace Wellevia.ClientApp.Mac.Plugins.InAppBilling.Mac
{
    /// <summary>
    /// Turns the store's dates back into .NET dates.
    /// </summary>
    internal static class AppleDateExtensions
    {
        public static DateTime ToReverseAppleDate(this NSDate date)
        {
            return (DateTime)date;
        }
    }
}
