using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Questions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Resources;
using Wellevia.Shared;
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    /// <summary>
    /// Resolves an edition into a print navigation link and opens its details, stopping background
    /// sync while the edition is fetched.
    /// </summary>
    public class PrintNavigationService : IPrintNavigationService
    {
        protected readonly IMvxLog _log;
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected readonly IPrintPaymentService _printPaymentService;
        protected readonly IPlatformInvoke<IEditionApi> _editionApi;
        private readonly ISyncProcess _syncProcess;

        public PrintNavigationService(
            IMvxNavigationService navigationService,
            IDialogService dialogService,
            IPrintPaymentService printPaymentService,
            IPlatformInvoke<IEditionApi> editionApi,
            ISyncProcess syncProcess)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _printPaymentService = printPaymentService;
            _editionApi = editionApi;
            _syncProcess = syncProcess;
        }

        /// <summary>
        /// Returns an empty link when the edition cannot be loaded; callers must handle that
        /// result.
        /// </summary>
        public async Task<PrintNavLink> GetPrintDemand(string instrumentVersionId)
        {
            var navLink = new PrintNavLink();
            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.ExecuteApiAsync((editionApi) =>
                {
                    return editionApi.GetEdition(instrumentVersionId);
                });

                navLink = new PrintNavLink
                {
                    LinkType = LinkType.PrintDemand,
                    WorktitleRef = instrumentVersion.Publication.Worktitle.RefId,
                    EditionRef = instrumentVersion.RefId
                };
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::GetPrintDemand call, because {invokeEx.Message}",
                    invokeEx);

                // A 503 error is not shown in an alert here; any other platform error brings up
                // the warning.
                if (invokeEx.HttpStatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAlertAsync("Warning", Resource.RemoveInstrumentSubsriptionUnavailableAlert);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::GetPrintDemand call, because {ex.Message}",
                    ex);

                await _dialogService.ShowAlertAsync("Warning", Resource.RemoveInstrumentSubsriptionUnavailableAlert);
            }

            return navLink;
        }

        /// <summary>
        /// Tells whether an edition is accountable for print; any failure yields false after
        /// logging.
        /// </summary>
        public async Task<bool> IsPrintDemand(string instrumentVersionId)
        {
            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.ExecuteApiAsync((editionApi) =>
                {
                    return editionApi.GetEdition(instrumentVersionId);
                });
                return instrumentVersion.Accountable;
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::IsPrintDemand call, because {invokeEx.Message}",
                    invokeEx);

                if (invokeEx.HttpStatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAlertAsync("Warning", Resource.RemoveInstrumentSubsriptionUnavailableAlert);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::IsPrintDemand call, because {ex.Message}",
                    ex);

                await _dialogService.ShowAlertAsync("Warning", Resource.RemoveInstrumentSubsriptionUnavailableAlert);
            }

            return default(bool);
        }

        public async Task NavigateToPrintDemand(string instrumentVersionId)
        {
            // The loading popup must be closed on every path, so each catch below closes it as
            // well.
            var loadingViewPopup = await _dialogService.ShowPopupAsync<LoadingPopupViewModel, bool>(
                $"{Resource.PrintRequestPushNotificationLoadingText}...");

            try
            {
                // Sync is paused only around the edition fetch; each catch restarts it so a failed
                // fetch leaves sync running.
                _syncProcess.Stop();
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.ExecuteApiAsync((editionApi) =>
                {
                    return editionApi.GetEdition(instrumentVersionId);
                });
                _syncProcess.Start();

                await _dialogService.TryCloseAsync(loadingViewPopup, false);

                // Editions that are not accountable get an alert and no navigation.
                if (!instrumentVersion.Accountable)
                {
                    await _dialogService.ShowAlertAsync(Resource.PrintRequestPushNotificationNotAccountable, string.Empty);
                    return;
                }

                var printNavLink = new PrintNavLink
                {
                    LinkType = LinkType.PrintDemand,
                    WorktitleRef = instrumentVersion.Publication.Worktitle.RefId,
                    EditionRef = instrumentVersion.RefId
                };

                await _navigationService.NavigateToDetails(printNavLink);
            }
            catch (PlatformInvokeException invokeEx)
            {
                _syncProcess.Start();
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::NavigateToPrintDemand call, because {invokeEx.Message}",
                    invokeEx);
                await _dialogService.TryCloseAsync(loadingViewPopup, false);

                // As in the other methods, a 503 error shows no alert.
                if (invokeEx.HttpStatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAlertAsync("Warning", Resource.PrintActionUnavailableAlert);
                }
            }
            catch (Exception ex)
            {
                _syncProcess.Start();
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::NavigateToPrintDemand call, because {ex.Message}",
                    ex);
                await _dialogService.TryCloseAsync(loadingViewPopup, false);

                await _dialogService.ShowAlertAsync("Warning", Resource.PrintActionUnavailableAlert);
            }
        }
    }
}
