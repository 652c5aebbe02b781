using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Platform.Contracts.Print;
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    /// <summary>
    /// Opens the print request dialog for an item and, for pending demand types, submits the demand
    /// once the user confirms.
    /// </summary>
    public class PrintDemandService : IPrintDemandService
    {
        protected readonly IPlatformInvoke<IPrintDemandApi> _printDemand;
        protected readonly IDialogService _dialogService;

        public PrintDemandService(IPlatformInvoke<IPrintDemandApi> printDemand, IDialogService dialogService)
        {
            _printDemand = printDemand;
            _dialogService = dialogService;
        }

        public async Task<bool> ShowPopup(
            string itemId,
            string worktitleTitle,
            Shared.LinkType linkType)
        {
            bool readyToPrint = false;
            // Search and work lists ask for demand at the work-list level; every other link type
            // asks at the instrument level.
            var demandModel = await _printDemand.ExecuteApiAsync((printDemandApi) =>
            {
                Shared.LinkType instrumentLinkType = Shared.LinkType.Instrument;
                switch (linkType)
                {
                    case Shared.LinkType.SearchList:
                    case Shared.LinkType.WorkList:
                        instrumentLinkType = Shared.LinkType.WorkList;
                        break;
                }
                var printRequestDto = new PrintRequestDto { RefId = itemId, LinkType = instrumentLinkType };
                return printDemandApi.GetDemand(printRequestDto);
            });

            var printRequestPopupViewModel = new PrintRequestPopupViewModel(this, linkType)
            {
                Title = worktitleTitle,
                ItemId = itemId
            };

            // The dialog returns the confirmed demand model, or null when the user dismisses it.
            printRequestPopupViewModel.SetModels(demandModel, "", "");
            var created = await _dialogService.ShowCustomDialogAsync<PrintRequestPopupViewModel, PrintDemandModel>(printRequestPopupViewModel);

            if (created != null)
            {
                // Only the pending per-instrument-version type submits a demand; the other types
                // close without a request and return false.
                switch (created.DemandPriceType)
                {
                    case PrintDemandPriceType.QuestionPerInstrument:
                        break;
                    case PrintDemandPriceType.QuestionPerInstrumentVersion:
                        break;
                    case PrintDemandPriceType.PendingQuestionPerInstrument:
                        break;
                    case PrintDemandPriceType.PendingQuestionPerInstrumentVersion:
                        {
                            if (created != null)
                            {
                                PrintPaymentResponse[] paymentResponses = await _printDemand.ExecuteApiAsync((printDemandApi) =>
                                {
                                    return printDemandApi.CreateDemand(new PrintPaymentRequest { ItemId = created.RefOrItemId });
                                });
                                // Set before the response is checked, so this returns true even
                                // when the alert below reports a failed payment.
                                readyToPrint = true;
                                // A null or empty response array is shown as a failed payment.
                                if (paymentResponses?.Length > 0)
                                {
                                    await _dialogService.ShowAlertAsync("Request Sent!", Wellevia.Resources.Resource.PrintRequestConfirmation);
                                }
                                else
                                {
                                    await _dialogService.ShowAlertAsync(
                                        Wellevia.Resources.Resource.PrintPaymentFailedTitle,
                                        Wellevia.Resources.Resource.PrintPaymentFailedDescription);
                                }
                            }
                        }
                        break;
                }
            }

            return readyToPrint;
        }
    }
}
