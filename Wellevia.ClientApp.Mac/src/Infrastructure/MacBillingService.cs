/*
 * Adapts the shared billing service to the Mac App Store. The constructor passes the dialog,
 * receipt, profile, token and other services to the base class and keeps only the subscription
 * API. The product list is fetched from the server for the Mac store type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Services.Billing;
using Plugin.InAppBilling;
using Serilog;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class MacBillingService : BillingService, IDisposable
    {
        /// <summary>
        /// Wraps calls to the subscription API; GetSubscriptions goes through its Invoke2.
        /// </summary>
        private readonly IPlatformInvoke<ISubscriptionApi> _subscriptionApi;

        public MacBillingService(IDialogService dialogService, IReceiptManager receiptManager, IUserProfileManager userProfileManager,
            IKdaProcessor kdaProcessor, ITokenStorage tokenStorage, IPlatformInvoke<ISubscriptionApi> subscriptionApi)
            : base(dialogService, receiptManager, userProfileManager, kdaProcessor, tokenStorage)
        {
            _subscriptionApi = subscriptionApi;
        }

        /// <summary>
        /// This is the same StoreType value that GetSubscriptions passes to GetProducts, so the
        /// reported store name and the fetched products refer to one store.
        /// </summary>
        public override string StoreName => StoreType.MacStore.ToString();

        /// <summary>
        /// The Mac App Store products the server offers.
        /// </summary>
        protected override async Task<IList<SubscriptionProduct>> GetSubscriptions()
            => await _subscriptionApi.Invoke2(api => api.GetProducts(StoreType.MacStore));

        /// <summary>
        /// Holds nothing of its own to release; IDisposable is there only for callers that expect
        /// it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
