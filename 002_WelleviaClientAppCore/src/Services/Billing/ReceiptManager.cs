using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.UserProfiling;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public partial class ReceiptManager : IReceiptManager, IInAppBillingVerifyPurchase
    {
        /// <summary>
        /// Shown to the user when a receipt check needs their attention.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Platform subscription API used to check receipts with the server.
        /// </summary>
        private readonly IPlatformInvoke<ISubscriptionApi> _subscriptionPlatform;
        private readonly IUserProfileManager _userProfileManager;
        /// <summary>
        /// Local store of transactions, kept so receipts can be checked again later.
        /// </summary>
        private readonly IDataStore<TransactionStoreItem> _transactionDataStore;

        /// <summary>
        /// Product whose purchase is being checked; set through SetProductToVerify before a check
        /// runs.
        /// </summary>
        private InAppBillingProduct _product;

        public ReceiptManager(
            IDialogService dialogService, IPlatformInvoke<ISubscriptionApi> subscriptionPlatform,
            IUserProfileManager userProfileManager, IDataStore<TransactionStoreItem> transactionDataStore,
            PlatformSettings platformSettings
        )
        {
        }

        public StoreType StoreType { get; protected set; }

        public string BundleId { get; protected set; }

        public string AccountStoreName { get; protected set; }

        /// <summary>
        /// Only this class sets the receipt; callers read the latest parsed receipt.
        /// </summary>
        public ReceiptModel Receipt { get; private set; }

        /// <summary>
        /// Call this before starting a purchase so the check knows which product to match.
        /// </summary>
        public void SetProductToVerify(InAppBillingProduct product)
        {
        }
    }
}
