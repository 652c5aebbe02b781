/*
 * One onboarding step that lets the user recover a subscription, either by restoring store
 * purchases or by looking up an order ID. It closes with a SubscriptionRestoreResult that tells
 * the caller what to do next. RestoreCommand asks the billing restore service for purchases and
 * maps the fetch and assign results through ToSubscriptionRestoreResult. LookupOrderCommand shows
 * LookupOrderPopupViewModel and maps the order it finds. BackCommand closes the step without a
 * result.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Core.Validation.Annonations.Onboarding]
    public class RestoreSubscriptionStepViewModel : MvxViewModelResult<SubscriptionRestoreResult>, IClosableViewModel
    {
        #region properties

        public string PlatformStoreSubscriptionMessage => "Subscription restore is not supported without applying a promo code first";

        public string StoreIconPath => string.Empty;

        private IMvxNavigationService _mvxNavigationService;
        private IDialogService _dialogService;
        private IReceiptManager _receiptManager;
        private IDefaultImagesProvider _defaultImagesProvider;
        private IBillingRestore _billingRestore;
        private IUserProfileManager _userProfileManager;
        private IMvxLog _log;
        private bool _isRestoreRequested;

        private bool IsRestoreRequested
        {
            set { _isRestoreRequested = value; }
        }

        public IMvxAsyncCommand RestoreCommand { get; }

        public IMvxAsyncCommand BackCommand { get; }

        /// <summary>
        /// Looks an order up by the order ID of its receipt.
        /// </summary>
        public IMvxAsyncCommand LookupOrderCommand { get; }

        #endregion


        /// <summary>
        /// Stores the services for later use and creates the restore and back commands.
        /// </summary>
        public RestoreSubscriptionStepViewModel(
            IMvxNavigationService mvxNavigationService,
            IDialogService dialogService,
            IReceiptManager receiptManager,
            IDefaultImagesProvider imageProvider,
            IBillingRestore billingRestore,
            IUserProfileManager userProfileManager)
        {
            _mvxNavigationService = mvxNavigationService;
            _dialogService = dialogService;
            _receiptManager = receiptManager;
            _defaultImagesProvider = imageProvider;
            _billingRestore = billingRestore;
            _userProfileManager = userProfileManager;

            // Closes without a SubscriptionRestoreResult, unlike the restore and look-up paths.
            BackCommand = new MvxAsyncCommand(async () =>
            {
                await _mvxNavigationService.Close(this);
            });

            RestoreCommand = new MvxAsyncCommand(Restore);
            LookupOrderCommand = new MvxAsyncCommand(LookupOrder);
        }

        /// <summary>
        /// Asks the store for the user's purchases and closes with what was found.
        /// </summary>
        private async Task Restore()
        {
            IsRestoreRequested = true;

            var restoreResult = await _billingRestore.RestoreAsync();

            // The step always closes after a restore attempt, whatever was found; a null result
            // maps to NoValidSubscriptionFound.
            await _mvxNavigationService.Close(this, ToSubscriptionRestoreResult(restoreResult));
        }

        /// <summary>
        /// Shows the order look-up; an order found closes the step: one that belongs to an account
        /// asks for its login.
        /// </summary>
        private async Task LookupOrder()
        {
            var popup = new LookupOrderPopupViewModel(_billingRestore, _dialogService);
            // The popup completes with false on cancel, so the user stays on this step and nothing
            // is closed.
            if (!await _dialogService.ShowPopup(popup))
                return;

            // The popup only completes with true after an order that is not InvalidOrderId.
            // LookupAssigned means the order already belongs to an account, so the user must log
            // in. Any other assign result, or a null Result, closes as an unassigned subscription.
            await _mvxNavigationService.Close(this, popup.Result?.AssignResult == AssignReceiptResult.LookupAssigned
                ? SubscriptionRestoreResult.ValidSubscriptionFoundUserHasToLogin
                : SubscriptionRestoreResult.UnassignedSubcriptionFound);
        }

        /// <summary>
        /// A null result or NoProductsPurchased gives NoValidSubscriptionFound before AssignResult
        /// is read. For example, NoProductsPurchased with AssignResult NoError still yields
        /// NoValidSubscriptionFound.
        /// </summary>
        private static SubscriptionRestoreResult ToSubscriptionRestoreResult(RestoreSubscriptionResult restoreResult)
        {
            if (restoreResult == null || restoreResult.FetchResult == PurchaseFetchResult.NoProductsPurchased)
                return SubscriptionRestoreResult.NoValidSubscriptionFound;

            switch (restoreResult.AssignResult)
            {
                // Mapping: NoError gives a valid subscription, and UserNotRegistered means the
                // user must log in. AutoProfileReceipt and UnassignedAppleReceipt mean the
                // purchase is not tied to an account. Every other value, including InvalidOrderId,
                // counts as no subscription.
                case AssignReceiptResult.NoError:
                    return SubscriptionRestoreResult.ValidSubscriptionFound;
                case AssignReceiptResult.UserNotRegistered:
                    return SubscriptionRestoreResult.ValidSubscriptionFoundUserHasToLogin;
                case AssignReceiptResult.AutoProfileReceipt:
                case AssignReceiptResult.UnassignedAppleReceipt:
                    return SubscriptionRestoreResult.UnassignedSubcriptionFound;
                default:
                    return SubscriptionRestoreResult.NoValidSubscriptionFound;
            }
        }
    }
}
