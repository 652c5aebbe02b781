using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// The print link the screen was set up with, under the two names the screens use.
        /// </summary>
        protected PrintNavLink NavLink => _parameters;

        protected PrintNavLink Parameters { get => _parameters; set => _parameters = value; }

        /// <summary>
        /// Refreshes the print labels after the payments or the selection changed.
        /// </summary>
        protected virtual void SetupViewPrintStatus()
        {
            HandleRaisePrintProperties();
        }

        public BasePrintViewModel(IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log)
        {
            _dialogService = dialogService.NotNull(nameof(dialogService));
            _printPaymentService = printPaymentService.NotNull(nameof(printPaymentService));
            _webPayementService = webPayementService.NotNull(nameof(webPayementService));
            _log = log.NotNull(nameof(log));
            _printApiSettings = printApiSettings.NotNull(nameof(printApiSettings));
            _printService = printService.NotNull(nameof(printService));

            _payCommand = new MvxAsyncCommand(() => PayAsync(CreatePaymentRequest(), _parameters?.InstrumentVersionId, PrintPageNumbers));
        }

        /// <summary>
        /// Asks for the payment; a free one is done at once and the pages print, any other is paid
        /// at the checkout page.
        /// </summary>
        protected async Task PayAsync(PrintPaymentRequest paymentRequest, string instrumentVersionId, IList<int> pageNumbers)
        {
            // The session id is the part of the returned value before the first
            // underscore.
            var sessionId = (await _printPaymentService.CreatePayment(paymentRequest))?.Split('_')[0];

            // A free print has no checkout: its payment is done, and the chosen pages print.
            if (sessionId == null)
            {
                await RefreshActivePrintRequestsAsync();
                await PrintService.Print(instrumentVersionId, PrintLayerIds, pageNumbers);
                return;
            }

            // The checkout page runs embedded; the result decides whether the payments
            // are read again.
            var result = await _webPayementService.PayAtWebPageEmbeded($"{_printApiSettings.StripeCheckoutPage}{sessionId}");
            if (result?.ResultType == PaymentResultType.Success)
            {
                await RefreshActivePrintRequestsAsync();
            }
            else if (result?.ResultType == PaymentResultType.Error)
            {
                await _dialogService.ShowError(result.ErrorMessage ?? AppResource.PurchaseItemUnavailable);
            }
        }

        public bool IsAlreadyOpened { get => _isAlreadyOpened; private set => SetProperty(ref _isAlreadyOpened, value); }

        public string Artist { get; private set; }

        /// <summary>
        /// Prints the selected pages and layers of the instrument version once it is paid or free.
        /// </summary>
        public IMvxAsyncCommand PrintCommand => new MvxAsyncCommand(PrintAsync);

        public string Title { get; private set; }

        public string InstrumentTitle { get; private set; }

        public string Cover { get; private set; }

        public string RemainedPrintTimeLabel { get; private set; }

        public string PrintHintNavigateLabel { get => _printHintNavigateLabel; set => SetProperty(ref _printHintNavigateLabel, value); }

        public string PrintForLabel { get => _printForLabel; set => SetProperty(ref _printForLabel, value); }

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
            PrintForLabel = $"{(IsInstrument ? AppResource.PrintForInstrument : AppResource.PrintFor)} {(IsInstrument ? parameter.InstrumentTitle : parameter.Title)}";
            PrintHintNavigateLabel = IsInstrument ? AppResource.PrintFullEdition_ClickAbove : AppResource.PrintInstrumentParts_ClickAbove;

            Artist = _parameters.Artist;
            Title = _parameters.Title;

            Cover = _parameters.Cover;

            // IsInstrument must be set before Setup, because the instrument title is read only
            // here.
            InstrumentTitle = IsInstrument ? _parameters.InstrumentTitle : null;

            try
            {
                //show loading
                await _dialogService.ShowSpinner();

                //wait a second in order for the UI to refresh and give focus
                await Task.Delay(1000);

                try
                {
                    //fetch active print(s)
                    await RefreshActivePrintRequestsAsync();
                }
                finally
                {
                    //close loading
                    await _dialogService.HideSpinner();
                }

                this.RaisePropertyChanged(() => PayCommand);
            }
            catch (Exception exception)
            {
                _log.ErrorException($"Error printing partition nid: {parameter.EditionId}", exception);
                await _dialogService.ShowError(AppResource.PurchaseItemUnavailable);
            }
        }

        /// <summary>
        /// The payment asked for by the pay button; the instrument screens pay for the instrument
        /// version, the others for the whole edition.
        /// </summary>
        protected virtual PrintPaymentRequest CreatePaymentRequest()
        {
            return new PrintPaymentRequest
            {
                EditionRef = _parameters?.EditionId,
                InstrumentVersionRef = IsInstrument ? _parameters?.InstrumentVersionId : null,
                Level = (IsInstrument ? PrintTransactionLevel.Instrument : PrintTransactionLevel.Edition).ToString(),
                Pages = new List<int>()
            };
        }

        /// <summary>
        /// Page numbers to print, one-based; every page of the instrument unless a screen chooses.
        /// </summary>
        protected virtual IList<int> PrintPageNumbers => Enumerable.Range(1, _parameters?.InstrumentPageCount ?? 0).ToList();

        /// <summary>
        /// Annotation layers to print; null prints none chosen by the user.
        /// </summary>
        protected virtual IList<string> PrintLayerIds => null;

        /// <summary>
        /// Whether an active payment covers the whole edition or the given instrument version.
        /// </summary>
        protected bool IsEditionPurchased(string instrumentVersionId)
        {
            if (_activePrintRequests == null)
                return false;

            _activePrintRequests.GetLatestSucceededPayments(out var editionPayment, out var instrumentPayments);
            return editionPayment != null || instrumentPayments.Any(x => x.InstrumentVersionRef == instrumentVersionId);
        }

        /// <summary>
        /// Reads the user's active payments for the edition and restarts the countdown of the
        /// longest remaining one.
        /// </summary>
        protected async Task RefreshActivePrintRequestsAsync()
        {
            ActivePrintRequests = await _printPaymentService.GetActive(null, _parameters?.EditionId) ?? new PrintPaymentResponse[0];

            var remaining = _activePrintRequests
                .Where(x => x.PrintTransactionStatus == PrintTransactionStatus.Success && x.ExpiresIn.HasValue)
                .Select(x => x.ExpiresIn.Value)
                .DefaultIfEmpty(TimeSpan.Zero)
                .Max();

            // The old updater is stopped before a new one is made, so only one updater tracks
            // print time.
            _updater?.Stop();
            _updater = new PrintTimeUpdater();
            RemainedPrintTimeLabel = remaining > TimeSpan.Zero ? string.Format(AppResource.ExpiresIn, remaining.ToString(@"d\.hh\:mm")) : null;
            if (remaining > TimeSpan.Zero)
            {
                _updater.Start(remaining, () =>
                {
                    RemainedPrintTimeLabel = string.Format(AppResource.ExpiresIn, _updater.RemainedPrintTimeLabel);
                    RaisePropertyChanged(() => RemainedPrintTimeLabel);
                });
            }
            RaisePropertyChanged(() => RemainedPrintTimeLabel);

            SetupViewPrintStatus();
        }

        private async Task PrintAsync()
        {
            if (!IsPaid || string.IsNullOrEmpty(_parameters?.InstrumentVersionId))
                return;

            try
            {
                await PrintService.Print(_parameters.InstrumentVersionId, PrintLayerIds, PrintPageNumbers);
            }
            catch (Exception exception)
            {
                _log.ErrorException($"Error printing instrument version {_parameters.InstrumentVersionId}", exception);
                await _dialogService.ShowError(AppResource.PurchaseItemUnavailable);
            }
        }

        public virtual async void CleanUp()
        {
            if (_dialogService.IsSpinning)
                await _dialogService.HideSpinner();

            _updater?.Stop();
        }

        protected PrintPaymentResponse[] ActivePrintRequests { get => _activePrintRequests; set => _activePrintRequests = value; }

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
