using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public class LookupOrderPopupViewModel : BasePopupViewModel
    {
        private string _orderId;
        private readonly IBillingRestore _billingRestore;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// The look-up button looks the order up on the server; the exit button cancels.
        /// </summary>
        public LookupOrderPopupViewModel(IBillingRestore billingRestore, IDialogService dialogService)
        {
            _billingRestore = billingRestore;
            _dialogService = dialogService;
            OkCommand = new MvxAsyncCommand(LookupOrder);
            CancelCommand = new MvxCommand(() => CompletionSource?.TrySetResult(false));
        }

        /// <summary>
        /// The order found; null until one is.
        /// </summary>
        public RestoreSubscriptionResult Result { get; private set; }

        /// <summary>
        /// Order makes the required check run before the length check, which allows 1 to 512
        /// characters.
        /// </summary>
        [RequiredValidation("OrderIdIsRequired", MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(1, 512, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string OrderId
        {
            get => _orderId;
            // Setting OrderId runs the validation attributes above.
            set => SetValidatedProperty(ref _orderId, value, nameof(OrderId));
        }

        /// <summary>
        /// An empty order ID and an order the server does not know are told; a found order ends the
        /// popup.
        /// </summary>
        private async Task LookupOrder()
        {
            if (string.IsNullOrWhiteSpace(OrderId))
            {
                await _dialogService.ShowError(AppResource.OrderIdIsRequired);
                return;
            }

            var result = await _billingRestore.LookUpOrder(OrderId.Trim(), System.Enum.Parse<StoreType>(_billingRestore.StoreName));
            if (result?.AssignResult == AssignReceiptResult.InvalidOrderId)
            {
                await _dialogService.ShowError(AppResource.InvalidOrderId);
                return;
            }

            Result = result;
            CompletionSource?.TrySetResult(true);
        }
    }
}
