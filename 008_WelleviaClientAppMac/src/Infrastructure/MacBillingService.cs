using System;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.ViewModels.Billing;
using Plugin.InAppBilling;
using Serilog;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class MacBillingService : BillingService, IDisposable
    {
        /// <summary>
        /// Holds nothing of its own to release; IDisposable is there only for callers that expect
        /// it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
