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

        public async Task<bool> CreateDemand(
            string itemId,
            string worktitleTitle,
            Shared.LinkType linkType)
        {
            bool readyToPrint = false;
            var link = new LinkModel { LinkType = linkType, ResourceRef = itemId };

            // An earlier demand for the same item is looked up first; none found leaves it null.
            PrintDemandModel demandModel = null;
            try
            {
                demandModel = await _printDemand.Invoke2((printDemandApi) =>
                {
                    return printDemandApi.GetByLink(link);
                });
            }
            catch (PlatformInvokeException)
            {
            }

            if (demandModel != null)
            {
                await _dialogService.ShowAsync(AppResource.Print_RequestAlreadyCreated, AppResource.Print_PrintRequest, AppResource.Ok);
                return false;
            }

            var printRequestPopupViewModel = new PrintRequestPopupViewModel()
            {
                Title = worktitleTitle,
                EditionTitle = worktitleTitle,
                EditionId = itemId
            };

            // The dialog reports whether the user confirmed; a dismissed dialog or a form without
            // accepted terms sends nothing.
            var created = await _dialogService.ShowPopup(printRequestPopupViewModel);

            if (created && printRequestPopupViewModel.HasValidState)
            {
                try
                {
                    var createdDemand = await _printDemand.Invoke2((printDemandApi) =>
                    {
                        return printDemandApi.Create(new PrintDemandModel { Link = link, Note = printRequestPopupViewModel.Note });
                    });
                    // A demand the server did not return is reported as unavailable.
                    readyToPrint = createdDemand != null;
                }
                catch (PlatformInvokeException)
                {
                    readyToPrint = false;
                }

                if (readyToPrint)
                {
                    await _dialogService.ShowAsync("Request Sent!", AppResource.Print_PrintRequest, AppResource.Ok);
                }
                else
                {
                    await _dialogService.ShowAsync(AppResource.server_unavailable, AppResource.Warning, AppResource.Ok);
                }
            }

            return readyToPrint;
        }
    }
}
