using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Shared;
using Plugin.InAppBilling;
using Refit;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    /// <summary>
    /// Carries the outcome of one billing action: the value produced, the overall status and, when
    /// the store failed, the store's error.
    /// </summary>
    public class BillingActionResult<T>
    {
        public T Result
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public BillingStatus Status
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Holds the store's purchase error, so callers can tell a store failure apart from a
        /// status set by this service.
        /// </summary>
        public PurchaseError BillingError
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }

    /// <summary>
    /// Common billing flow for all stores; each platform supplies its store name and the
    /// subscription products it offers.
    /// </summary>
    public abstract class BillingService : IBillingService, IBillingPurchase, IBillingRestore
    {
        protected readonly IMvxLog _log;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IKdaProcessor _kdaProcessor;
        private readonly ITokenStorage _tokenStorage;
        /// <summary>
        /// Store prices are reported in micros, so dividing by this gives currency units: 4990000
        /// micros / 1e6 = 4.99.
        /// </summary>
        public const double MicrosPriceUnit = 1e6;
        private readonly List<InAppBillingProduct> _subscriptions;
        private IList<SubscriptionProduct> _products;
        public IReceiptManager ReceiptManager { get; set; }

        public abstract string StoreName { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected abstract Task<IList<SubscriptionProduct>> GetSubscriptions();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BillingService(IDialogService dialogService, IReceiptManager receiptManager, IUserProfileManager userProfileManager, IKdaProcessor kdaProcessor, ITokenStorage tokenStorage)
        {
        }

        /// <summary>
        /// Virtual so a subclass or a test can supply a different billing instance than the shared
        /// one.
        /// </summary>
        protected virtual IInAppBilling CurrentCrossInAppBilling
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Virtual so each platform decides whether store billing can be used on the device.
        /// </summary>
        protected virtual bool BillingIsSupported
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TrackBuyEvent(InAppBillingPurchase purchase, SubscriptionType type)
        {
        }
    }

    /// <summary>
    /// Error body returned when a server lookup fails, with the HTTP status code and any extra
    /// key-value details.
    /// </summary>
    public class LookupErrorModel
    {
        public string Message
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public Dictionary<string, string> AdditionalData
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public int StatusCode
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
