using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Print;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// Base for the print screens. Setup opens the print session and its popups, and PayCommand
    /// runs the web payment.
    /// </summary>
    public abstract class BasePrintViewModel : MvxViewModel
    {
        protected PrintNavLink _parameters;
        protected readonly IPrintPaymentService _printPaymentService;
        protected readonly IDialogService _dialogService;
        protected readonly IWebPaymentService _webPayementService;
        protected readonly IMvxLog _log;
        protected readonly IPrintApiSettings _printApiSettings;
        protected PrintTimeUpdater _updater;

        private string _printHintNavigateLabel;
        private string _printForLabel;
        private readonly IMvxAsyncCommand _payCommand;
        private bool _isAlreadyOpened;
        private readonly IPrintService _printService;
        private PrintPaymentResponse[] _activePrintRequests;

        public abstract string Price { get; }
        public abstract bool IsPaid { get; }
        public abstract string OkButtonLabel { get; }
        protected IPrintService PrintService
        {
            get => _printService;
        }

        protected abstract void SetupViewPrintStatus();

        public BasePrintViewModel(IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log)
        {
            _dialogService = dialogService.NotNull(nameof(dialogService));
            _printPaymentService = printPaymentService.NotNull(nameof(printPaymentService));
            _webPayementService = webPayementService.NotNull(nameof(webPayementService));
            _log = log.NotNull(nameof(log));
            _printApiSettings = printApiSettings.NotNull(nameof(printApiSettings));
            _printService = printService.NotNull(nameof(printService));

            _payCommand = new MvxAsyncCommand(
                async () =>
                {
                    // reset the web payment refreshing routine status
                    _webPayementService.IsAlreadStarted = false;

                    // The session id is the part of the returned value before the first
                    // underscore. A missing edition sends id 0.
                    var sessionId = (await _printPaymentService.CreatePaymentRequest((_parameters!.Edition?.Id ?? 0), IsInstrument, Price)).Split('_')[0];

                    if (!await _dialogService.OpenWebPayment(
                        _printApiSettings.GetPrintWaitMainUrl(sessionId),
                        AccessibilityDescriptions.GetUrl(_printApiSettings.GetPrintPayUrl(sessionId))))
                        return;

                    var loadingPopup = new LoadingPopupViewModel();
                    if (!await _dialogService.OpenLoadingPopup(loadingPopup, AccessibilityDescriptions.AwaitingForPayment))
                        return;

                    // Polling runs on a worker thread while the busy indicator shows. If payment
                    // never succeeds, the web view and popup stay open.
                    bool success = await Task.Run(async () => await _webPayementService.WaitUntilPaymentIsCompletedAsync(sessionId)).WithBusyIndicator();
                    if (success)
                    {
                        await _webPayementService.CloseWebPaymentAsync();
                        await _dialogService.CloseLoadingPopup(loadingPopup);
                    }
                });
        }

        public bool IsAlreadyOpened { get => _isAlreadyOpened; private set => SetProperty(ref _isAlreadyOpened, value); }

        public string Artist { get; private set; }

        public string Title { get; private set; }

        public string InstrumentTitle { get; private set; }

        public string Cover { get; private set; }

        public string RemainedPrintTimeLabel { get; private set; }

        public string PrintHintNavigateLabel { set => SetProperty(ref _printHintNavigateLabel, value); }

        public string PrintForLabel { set => SetProperty(ref _printForLabel, value); }

        public string PrintHintLabel { get; private set; }

        public IMvxAsyncCommand PayCommand => _payCommand;

        public bool IsInstrument { set; get; }

        /// <summary>
        /// Async void, so a caller cannot await it. Errors inside the try are logged and reported
        /// with a popup.
        /// </summary>
        public virtual async void Setup(PrintNavLink parameter)
        {
            if (PrintService.IsRunning)
            {
                IsAlreadyOpened = true;
                return;
            }

            _parameters = parameter;
            PrintForLabel = string.Format(AccessibilityDescriptions.PrintForLabel, parameter.Dynamic ? AccessibilityDescriptions.PartLabel : AccessibilityDescriptions.ScoreLabel);

            Artist = _parameters.Edition?.Artist;
            Title = _parameters.Edition?.Title;

            Cover = _parameters.Edition?.CoverUrl;

            // IsInstrument must be set before Setup, because the instrument title is read only
            // here.
            InstrumentTitle = IsInstrument ? _parameters.Title : null;

            try
            {
                //show loading
                var loadingPopup = new LoadingPopupViewModel();
                // If the loading popup cannot open, setup stops before any session is started.
                if (!await _dialogService.OpenLoadingPopup(loadingPopup, AccessibilityDescriptions.FetchingInfosPrintingSingle))
                    return;

                //wait a second in order for the UI to refresh and give focus
                await Task.Delay(1000);

                try
                {
                    //fetch active print(s)
                    await PrintService.StartSessionAsync();
                }
                finally
                {
                    //close loading
                    await _dialogService.CloseLoadingPopup(loadingPopup);
                }

                Task waitForMoreInfosTask = null;

                this.RaisePropertyChanged(() => PayCommand);

                // The old updater is disposed before a new one is made, so only one updater tracks
                // print time.
                _updater?.Dispose();
                _updater = new PrintTimeUpdater(PrintService);

                //display main content
                bool mainContentOpened = await _dialogService.OpenMainContent<PrintingPopupViewModel>(async (c, t) =>
                    {
                        _log.Trace("selecting current print...");

                        //select current print
                        if (await PrintService.SelectCurrentDocumentAsync() == null)
                        {
                            _log.Trace("current print retrieved...");

                            _ = _dialogService.CloseDialog<MainContentPopupViewModel>();

                            //track
                            CrashReportService.TrackEvent("NoActivePrint", new[] {
                                new KeyValuePair<string, string>("title", parameter.Edition?.Title)
                            });

                            _ = _dialogService.OpenInfoPopup(AccessibilityDescriptions.NoSubscriptionAvailable);
                            return;
                        }

                        _log.Trace("waiting for better network connection");

                        // Network monitoring runs alongside the download and is never awaited.
                        waitForMoreInfosTask = Task.Run(PrintService.MonitorBetterNetworkConnectionAsync);

                        _log.Trace("download started...");
                        await _dialogService.UpdatePopup(PrintingPopupViewModel.PrintingTitle, AccessibilityDescriptions.PopupIsDownloading);

                        PrintStartStatus startStatus = await Task.Run(PrintService.StartNextPrintJobAsync);
                        if (startStatus != PrintStartStatus.SUCCESS)
                        {
                            _log.Trace($"cannot start print: {startStatus}");

                            // The error branches assume c is a MainContentPopupViewModel. Any
                            // other type makes popup null and throws.
                            var popup = c as MainContentPopupViewModel;

                            (string title, string message) =
                                startStatus == PrintStartStatus.CURRENT_PRINT_SHORT_DELAY ? (AccessibilityDescriptions.PrintShortDelay, AccessibilityDescriptions.WaitMoreThanPrintTimeMessage) :
                                startStatus == PrintStartStatus.CURRENT_PRINT_UNEXPECTED_RESTART ? (AccessibilityDescriptions.PrintRestartUnexpected, AccessibilityDescriptions.PrintRestartUnexpectedText) :
                                startStatus == PrintStartStatus.OTHER_PRINTING_USER || startStatus == PrintStartStatus.OTHER_PRINTING_DEVICE ? (AccessibilityDescriptions.PrintStartError, AccessibilityDescriptions.OtherDeviceStartedPrintingText) :
                                (AccessibilityDescriptions.PrintStartError, AccessibilityDescriptions.WaitMoreThanPrintTimeMessage);

                            popup.SetTitleAndMessage(title, message);
                            popup.ErrorType = PrintingPopupViewModel.PrintingErrorType.START_FAILED;

                            _ = popup.DownloadTask;
                            _ = popup.SetState(PrintingPopupState.Error);

                            return;
                        }

                        _log.Trace("waiting for first page to be downloaded...");
                        bool downloadSuccessfull = await Task.Run(PrintService.WaitForFirstPagesAsync);
                        if (!downloadSuccessfull)
                        {
                            _log.Trace("download failed");

                            var popup = c as MainContentPopupViewModel;

                            popup.SetTitleAndMessage(AccessibilityDescriptions.PrintDownloadError, AccessibilityDescriptions.RetryDownloadMessage);

                            popup.PrintingViewModel.RefreshErrorMessage();
                            popup.ErrorType = PrintingPopupViewModel.PrintingErrorType.NETWORK;

                            _ = popup.SetState(PrintingPopupState.Error);

                            return;
                        }

                        t.Start();

                        PrintingPopupViewModel printPopup = PrintService.IsEdition ? ((PrintingPopupViewModel)_dialogService.ConfigurePrintingPopupForEdition())
                                                           : _dialogService.ConfigurePrintingPopupForNonEdition(AccessibilityDescriptions.WaitMorePrintStartMessage);

                        (c as MainContentPopupViewModel).SetDataContent(printPopup);
                        // An index past the end of the instrument names gives an empty name
                        // instead of an exception.
                        printPopup.InstrumentName = PrintService.InstrumentNames.Count > PrintService.CurrentDocumentIndex ? PrintService.InstrumentNames[PrintService.CurrentDocumentIndex] : "";
                        printPopup.RefreshInstrumentLabels();

                        // The first document shows the wait time others must keep. Later documents
                        // get the same-time message.
                        if (PrintService.CurrentDocumentIndex == 0)
                            await _dialogService.UpdatePopup(PrintingPopupViewModel.PrintingTitle, string.Format(AccessibilityDescriptions.FirstPrintMessage, _updater.OthersHaveToPrintTime));
                        else
                            await _dialogService.UpdatePopup(PrintingPopupViewModel.PrintingTitle, AccessibilityDescriptions.OthersHaveSameTimeToPrint);

                        _log.Trace("ok...");
                    },
                    config: config =>
                    {
                        config.CancelAction = async () =>
                        {
                            var needCancel = true;
                            var isHandlingRequest = false;
                            var dialogConfirmation = _dialogService.PresentationConfirmation(AccessibilityDescriptions.PrintAbortionWhenDownloadText,
                                AccessibilityDescriptions.PrintAbortion, async (confirm) =>
                            {
                                if (isHandlingRequest)
                                    return;
                                isHandlingRequest = true;
                                needCancel = confirm;
                                await PrintService.StopSessionAsync();
                            });

                            // needCancel is still true unless the callback already ran with false,
                            // so the confirmation dialog is cancelled right away.
                            if (needCancel)
                            {
                                _ = dialogConfirmation.Cancel();
                            }
                        };
                        config.CanShowTermsLicense = true;
                    });

                // A refused main popup stops the session before closing the main content.
                if (!mainContentOpened)
                {
                    _log.Trace("cancelled opening main content");

                    await PrintService.StopSessionAsync();
                    await _dialogService.CloseMainContent();

                    return;
                }

                _log.Trace("close loading...");
            }
            catch (Exception exception)
            {
                _log.ErrorException($"Error printing partition nid: {parameter.Edition?.Id}", exception);
                // Stopping the session and showing the error can fail as well. That second failure
                // is only logged.
                try
                {
                    await PrintService.StopSessionAsync();
                    await _dialogService.OpenInfoPopup(AccessibilityDescriptions.ErrorPrintMessage);
                }
                catch (Exception e)
                {
                    _log.ErrorException("Error trying to stop session", e); //already handled in stopSessionAsync but still trying
                }
            }
        }

        public virtual async void CleanUp()
        {
            await _dialogService.CloseDialogIfExists<LoadingPopupViewModel>();
            await _dialogService.CloseDialogIfExists<MainContentPopupViewModel>();

            _updater?.Dispose();
        }

        protected PrintPaymentResponse[] ActivePrintRequests { set => _activePrintRequests = value; }

        protected void HandleRaisePrintProperties()
        {
            RaisePropertyChanged(() => OkButtonLabel);
        }

        /// <summary>
        /// Event handler signature, so it can subscribe to payment status changes and refresh the
        /// view.
        /// </summary>
        protected void RefreshPaymentStatus(object sender, EventArgs e)
        {
            SetupViewPrintStatus();
        }
    }
}
