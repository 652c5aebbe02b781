/*
 * Looks up the edition behind an instrument version through the edition API, then returns a print
 * navigation link, reports whether page-level printing is allowed, or navigates to the print page.
 * Each of the three public methods makes the same GetEditionByInstrumentVersion call and handles
 * failures the same way. The error is logged at info level and swallowed, and a warning alert is
 * shown for any failure except a PlatformInvokeException carrying status 503.
 * NavigateToPageSelector adds a loading popup that it closes on each path, and it restarts the
 * sync process after the fetch whether the fetch succeeded or not.
 */
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    /// <summary>
    /// Resolves an edition into a print navigation link and opens its details, running background
    /// sync again once the edition is fetched.
    /// </summary>
    public class PrintNavigationService : IPrintNavigationService
    {
        protected readonly IMvxLog _log;
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected readonly IPrintPaymentService _printPaymentService;
        protected readonly IPlatformInvoke<IEditionApi> _editionApi;
        /// <summary>
        /// Only NavigateToPageSelector uses this, calling Start on its success path and in both
        /// catches; nothing here stops it.
        /// </summary>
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
            // The logger is resolved from the MvvmCross container rather than injected, so
            // IMvxLogProvider must be registered before this service is constructed.
            _log = MvvmCross.Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PrintNavigationService>();
        }

        /// <summary>
        /// Returns an empty link when the edition cannot be loaded; callers must handle that
        /// result.
        /// </summary>
        public async Task<PrintNavLink> CreatePrintNavLink(string instrumentVersionId)
        {
            // Created before the try so that both catch paths fall through to the single return
            // below, with a link whose properties are left at their defaults.
            var navLink = new PrintNavLink();
            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.Invoke2((editionApi) =>
                {
                    return editionApi.GetEditionByInstrumentVersion(instrumentVersionId);
                });

                // A null result or null edition throws here as a NullReferenceException, which the
                // general catch turns into the warning alert and the default link.
                navLink = new PrintNavLink
                {
                    LinkType = LinkType.Print,
                    EditionId = instrumentVersion.Edition.Id
                };
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::GetPrintDemand call, because {invokeEx.Message}",
                    invokeEx);

                // A 503 error is not shown in an alert here; any other platform error brings up
                // the warning.
                if (invokeEx.StatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, "Warning", AppResource.Ok);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::GetPrintDemand call, because {ex.Message}",
                    ex);

                // No status code is available for these exceptions, so every non-platform failure
                // shows the warning.
                await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, "Warning", AppResource.Ok);
            }

            return navLink;
        }

        /// <summary>
        /// Tells whether an edition is accountable for print; any failure yields false after
        /// logging.
        /// </summary>
        public async Task<bool> IsPageLevelPrintAvailable(string instrumentVersionId)
        {
            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.Invoke2((editionApi) =>
                {
                    return editionApi.GetEditionByInstrumentVersion(instrumentVersionId);
                });
                // The try returns only here, so reaching the return below means the fetch or this
                // read failed.
                return instrumentVersion.Instrument.IsPageLevelPrintingAllowed;
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::IsPrintDemand call, because {invokeEx.Message}",
                    invokeEx);

                if (invokeEx.StatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, "Warning", AppResource.Ok);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::IsPrintDemand call, because {ex.Message}",
                    ex);

                await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, "Warning", AppResource.Ok);
            }

            // default(bool) is false, so a failure reads the same as an edition that disallows
            // page-level printing.
            return default(bool);
        }

        /// <summary>
        /// Combines the two lookups above into one flow: show a loading popup, fetch the edition,
        /// restart sync, close the popup, then either alert or navigate to a Print link for the
        /// edition.
        /// </summary>
        public async Task NavigateToPageSelector(string instrumentVersionId)
        {
            // The loading popup must be closed on every path, so each catch below closes it as
            // well.
            var loadingViewPopup = await _navigationService.NavigateToLoadingPopup(
                $"{AppResource.Processing}...");

            try
            {
                // Sync runs again after the edition fetch; each catch restarts it so a failed
                // fetch leaves sync running.
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.Invoke2((editionApi) =>
                {
                    return editionApi.GetEditionByInstrumentVersion(instrumentVersionId);
                });
                // Started before the popup is closed and before the flag check, so sync resumes
                // even when the edition then gets the unavailable alert.
                _syncProcess.Start();

                await _navigationService.Close(loadingViewPopup);

                // Editions that are not accountable get an alert and no navigation.
                if (!instrumentVersion.Instrument.IsPageLevelPrintingAllowed)
                {
                    // This alert has an empty title, unlike the Warning title used for failures,
                    // and the early return skips navigation.
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, string.Empty, AppResource.Ok);
                    return;
                }

                var printNavLink = new PrintNavLink
                {
                    LinkType = LinkType.Print,
                    EditionId = instrumentVersion.Edition.Id
                };

                // The link has the same shape CreatePrintNavLink builds, so both routes open the
                // same destination for a given edition.
                await _navigationService.NavigateToLink(printNavLink);
            }
            catch (PlatformInvokeException invokeEx)
            {
                // Sync restarts before logging and closing the popup, matching the success path,
                // where it starts before the popup closes.
                _syncProcess.Start();
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::NavigateToPrintDemand call, because {invokeEx.Message}",
                    invokeEx);
                await _navigationService.Close(loadingViewPopup);

                // As in the other methods, a 503 error shows no alert.
                if (invokeEx.StatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, "Warning", AppResource.Ok);
                }
            }
            catch (Exception ex)
            {
                _syncProcess.Start();
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::NavigateToPrintDemand call, because {ex.Message}",
                    ex);
                await _navigationService.Close(loadingViewPopup);

                await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, "Warning", AppResource.Ok);
            }
        }
    }
}
