using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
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
    /// Resolves an instrument version into a print navigation link and opens the print window on
    /// its page selector.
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
            _log = MvvmCross.Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PrintNavigationService>();
        }

        /// <summary>
        /// Returns an empty link when the edition cannot be loaded; callers must handle that
        /// result.
        /// </summary>
        public async Task<PrintNavLink> CreatePrintNavLink(string instrumentVersionId)
        {
            var navLink = new PrintNavLink();
            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.Invoke2((editionApi) =>
                {
                    return editionApi.GetEditionByInstrumentVersion(instrumentVersionId);
                });

                navLink = ToPrintNavLink(instrumentVersion, instrumentVersionId);
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::CreatePrintNavLink call, because {invokeEx.Message}",
                    invokeEx);

                // A 503 error is not shown in an alert here; any other platform error brings up
                // the warning.
                if (invokeEx.StatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, AppResource.Warning, AppResource.Ok);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::CreatePrintNavLink call, because {ex.Message}",
                    ex);

                await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, AppResource.Warning, AppResource.Ok);
            }

            return navLink;
        }

        /// <summary>
        /// Tells whether pages of the instrument version can be printed one by one; any failure
        /// yields false after logging.
        /// </summary>
        public async Task<bool> IsPageLevelPrintAvailable(string instrumentVersionId)
        {
            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.Invoke2((editionApi) =>
                {
                    return editionApi.GetEditionByInstrumentVersion(instrumentVersionId);
                });
                return instrumentVersion?.Instrument != null && instrumentVersion.Instrument.IsPrintable && instrumentVersion.Instrument.IsPageLevelPrintingAllowed;
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::IsPageLevelPrintAvailable call, because {invokeEx.Message}",
                    invokeEx);

                if (invokeEx.StatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, AppResource.Warning, AppResource.Ok);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::IsPageLevelPrintAvailable call, because {ex.Message}",
                    ex);

                await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, AppResource.Warning, AppResource.Ok);
            }

            return default(bool);
        }

        public async Task NavigateToPageSelector(string instrumentVersionId)
        {
            // The spinner must be hidden on every path, so each catch below hides it as well.
            await _dialogService.ShowSpinner();

            try
            {
                Platform.Contracts.Music.InstrumentEditionModel instrumentVersion = await _editionApi.Invoke2((editionApi) =>
                {
                    return editionApi.GetEditionByInstrumentVersion(instrumentVersionId);
                });

                await _dialogService.HideSpinner();

                // Instruments that cannot be printed get an alert and no navigation.
                if (instrumentVersion?.Instrument == null || !instrumentVersion.Instrument.IsPrintable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, string.Empty, AppResource.Ok);
                    return;
                }

                var printNavLink = ToPrintNavLink(instrumentVersion, instrumentVersionId);
                printNavLink.Option = PrintWindowOption.PageSelector;

                await _navigationService.Navigate<MainPrintViewModel, NavLink>(printNavLink);
            }
            catch (PlatformInvokeException invokeEx)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::NavigateToPageSelector call, because {invokeEx.Message}",
                    invokeEx);
                await _dialogService.HideSpinner();

                // As in the other methods, a 503 error shows no alert.
                if (invokeEx.StatusCode != System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, AppResource.Warning, AppResource.Ok);
                }
            }
            catch (Exception ex)
            {
                _log.InfoException(
                    $"Exception occured while PrintNavigationService::NavigateToPageSelector call, because {ex.Message}",
                    ex);
                await _dialogService.HideSpinner();

                await _dialogService.ShowAsync(AppResource.PurchaseItemUnavailable, AppResource.Warning, AppResource.Ok);
            }
        }

        /// <summary>
        /// The link carries the edition and the instrument version, with their print flags.
        /// </summary>
        private static PrintNavLink ToPrintNavLink(Platform.Contracts.Music.InstrumentEditionModel instrumentVersion, string instrumentVersionId)
        {
            var edition = instrumentVersion.Edition;
            var instrument = instrumentVersion.Instrument;

            return new PrintNavLink
            {
                Id = instrumentVersionId,
                LinkType = LinkType.Print,
                Title = edition?.Title,
                Artist = edition?.ArtistName,
                Cover = edition?.CoverImage?.Url,
                Icons = instrument?.Icons,
                EditionId = edition?.Id,
                InstrumentId = instrument?.Id,
                InstrumentVersionId = instrument?.InstrumentVersionRef ?? instrumentVersionId,
                InstrumentTitle = instrument?.Title,
                InstrumentPageCount = instrument?.PageCount ?? 0,
                IsEditionPrintable = edition?.IsPrintable ?? false,
                IsInstrumentPrintable = instrument?.IsPrintable ?? false,
                IsPageLevelPrintingAllowed = instrument?.IsPageLevelPrintingAllowed ?? false,
                Option = PrintWindowOption.Instrument
            };
        }
    }
}
