/*
 * Requests a print of an item: CreateDemand asks the print demand API for the demand that matches
 * the item's link, then shows a popup where the user can add a note. If the user confirms, it
 * sends a new demand carrying the fetched link and that note, then reports the outcome in an
 * alert. Both API calls go through the same invoker, and the lookup runs before the popup, so it
 * happens even when the user cancels.
 */
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Print;
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    /// <summary>
    /// Opens the print request dialog for an item and submits the demand once the user confirms.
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

        /// <summary>
        /// Returns false when the popup is dismissed and true once Create has been called, whatever
        /// the alert then shows; itemId serves both as the lookup reference and as the popup's
        /// EditionId.
        /// </summary>
        public async Task<bool> CreateDemand(
            string itemId,
            string worktitleTitle,
            Shared.LinkType linkType)
        {
            bool readyToPrint = false;
            var demandModel = await _printDemand.Invoke2((printDemandApi) =>
            {
                // Search and WorkTitle are looked up as WorkTitle; every other value, Instrument
                // included, falls back to Instrument. For example, linkType Search with itemId "x"
                // sends ResourceRef "x" with LinkType WorkTitle.
                Shared.LinkType instrumentLinkType = Shared.LinkType.Instrument;
                switch (linkType)
                {
                    case Shared.LinkType.Search:
                    case Shared.LinkType.WorkTitle:
                        instrumentLinkType = Shared.LinkType.WorkTitle;
                        break;
                }
                var printRequestDto = new LinkModel { ResourceRef = itemId, LinkType = instrumentLinkType };
                return printDemandApi.GetByLink(printRequestDto);
            });

            var printRequestPopupViewModel = new PrintRequestPopupViewModel()
            {
                Title = worktitleTitle,
                EditionId = itemId
            };

            // The popup writes the user's note into the view model, so Note is read only after
            // ShowPopup returns true; on false, created is null and no demand is sent.
            var created = await _dialogService.ShowPopup(printRequestPopupViewModel)
                ? new PrintDemandModel { Link = demandModel.Link, Note = printRequestPopupViewModel.Note }
                : null;

            if (created != null)
            {
                PrintDemandModel paymentResponses = await _printDemand.Invoke2((printDemandApi) =>
                {
                    return printDemandApi.Create(created);
                });
                // Set before the response is checked, so this returns true even
                // when the alert below reports a failed request.
                readyToPrint = true;
                // A missing response is shown as a failed request.
                if (paymentResponses != null)
                {
                    await _dialogService.ShowAsync(AppResource.Print_PrintRequest, "Request Sent!", AppResource.Ok);
                }
                else
                {
                    await _dialogService.ShowAsync(
                        AppResource.server_unavailable,
                        AppResource.PaymentError,
                        AppResource.Ok);
                }
            }

            return readyToPrint;
        }
    }
}
