// Stand-in for Plugin.InAppBilling (not served): a purchase that did not go through.
using System;
using System.Collections.Generic;

namespace Plugin.InAppBilling
{
    public enum PurchaseError
    {
        GeneralError,
        InvalidProduct
    }

    public class InAppBillingPurchaseException : Exception
    {
        private readonly List<string> _debugInfo = new List<string>();

        public InAppBillingPurchaseException(PurchaseError error, string message)
            : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }

        public void AddDebugInfo(string info) => _debugInfo.Add(info);

        /// <summary>The added debug lines, one a line.</summary>
        public string DebugInformation() => string.Join(Environment.NewLine, _debugInfo);
    }
}
