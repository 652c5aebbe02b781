using System;
using Serilog;

namespace Wellevia.ClientApp.Core.Analytics
{
    /// <summary>
    /// Reports errors of the native platform parts (such as the store) under a fixed key.
    /// </summary>
    public static class FabricAnalytics
    {
        public const string InAppBillPurchaseError = "InAppBillPurchaseError";

        public static void ReportNativePlatformException(string key, Exception exception)
        {
            Log.Error(exception, "{ErrorKey}: {Message}", key, exception?.Message);
        }
    }
}
