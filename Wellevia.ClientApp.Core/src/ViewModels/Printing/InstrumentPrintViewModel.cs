using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Print;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// This view model is responsible for printed instrumentation and for the user selecting printed layers
    /// </summary>
    public partial class InstrumentPrintViewModel : BasePrintViewModel
    {
        private readonly IAnnotationService _annotationService;
        private readonly IUserProfileManager _userProfileManager;
        private PrintPaymentResponse _priceQuote;

        public InstrumentPrintViewModel(IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log,
            IAnnotationService annotationService, IUserProfileManager userProfileManager)
            : base(dialogService, navigationService, webPayementService, printService, printPaymentService, printApiSettings, log)
        {
            _annotationService = annotationService;
            _userProfileManager = userProfileManager;
            IsInstrument = true;
        }

        /// <summary>
        /// Instrumentation icons. Each can be toggled on and off
        /// </summary>
        public IList<InstrumentationModel> Icons { get; private set; }

        /// <summary>
        /// List of layers that can be toggled on and off
        /// </summary>
        public LayerPrintViewModel Layers { get; private set; }

        /// <summary>
        /// Preview edition command
        /// </summary>
        public IMvxCommand NavigateToEditionCommand { get; set; }

        /// <summary>
        /// Select pages command 
        /// </summary>
        public IMvxCommand NavigateToPageSelectCommand { get; set; }

        /// <summary>
        /// Opens the edition window; set by the main print window.
        /// </summary>
        public Action<PrintNavLink> NavigateToEditionWindow { get; set; }

        /// <summary>
        /// Opens the page selector; set by the main print window.
        /// </summary>
        public Action<PrintNavLink> NavigateToPageSelectorWindow { get; set; }

        /// <summary>
        /// Where the print of this instrument stands: free, paid, to be bought, or not printable.
        /// </summary>
        public PrintState PrintState { get; private set; }

        /// <summary>
        /// Enable/disable the Select Pages button
        /// </summary>
        public bool CanNavigateToPageSelect => !IsPaid;

        /// <summary>
        /// Enable/disable the "Preview edition" button. Yes button
        /// </summary>
        public bool CanNavigateToEditionPrinting => PrintState == PrintState.NotAvailableForVersion
            || IsPaid
            || PrintState == PrintState.PurchaseToPrint;

        /// <summary>
        /// Override method from base. Sets the title of the yes button
        /// </summary>
        public override string OkButtonLabel => AppResource.Print;

        /// <summary>
        /// Counts as paid when the state is Free, or any state other than NotPurchased,
        /// NotAuthenticated and NotAvailableForVersion; so a state added to the enum later is
        /// treated as paid unless it is listed here.
        /// </summary>
        public override bool IsPaid => PrintState == PrintState.Free || (PrintState != PrintState.NotPurchased && PrintState != PrintState.NotAuthenticated &&
                                       PrintState != PrintState.NotAvailableForVersion);

        /// <summary>
        /// Plain string concatenation with no separator or formatting: currency "EUR" and amount
        /// 4.5 give "EUR4.5". Before the price is known, both parts are null and the result is an
        /// empty string, not null.
        /// </summary>
        public override string Price => _priceQuote?.Currency + _priceQuote?.Amount;

        /// <summary>
        /// General setup
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Setup(PrintNavLink parameter)
        {
            // The base gives the window its work's title, artist, cover and instrument title.
            base.Setup(parameter);
            // Parameters must be set before the status call below, because Price and the icon
            // setup read the price of Parameters.
            Parameters = parameter;

            // Icons and Layers are created fresh on every Setup, so items from an earlier setup do
            // not carry over.
            Icons = new List<InstrumentationModel>();
            Layers = new LayerPrintViewModel(_annotationService);
            NavigateToEditionCommand = new MvxCommand(NavigateToEdition);
            NavigateToPageSelectCommand = new MvxCommand(NavigateToPageSelector);
            _ = Layers.Setup(parameter.InstrumentVersionId);

            // Runs last so that Icons, Layers and the commands already exist when the print status
            // comes back.
            GetPeriodicaPrintingStatus();
        }
        
        public override void CleanUp()
        {
            // Removes the collection handler that LayerPrintViewModel.Setup added, so the layer
            // list stops raising HasLayers changes for this window.
            Layers.Cleanup();
        }

        protected override void SetupViewPrintStatus()
        {
            // Cleared first because this runs again on each state change; without it the price and
            // currency icons would be added twice.
            Icons.Clear();

            var viewPrintOptions = GetViewPrintOptions(PrintState);

            if (viewPrintOptions.ShowPrice)
            {
                Icons.Add(new InstrumentationModel(InstrumentationType.price, Price));
            }

            if (viewPrintOptions.ShowLocalCurrency)
            {
                // Unlike Price, this dereferences the price quote directly, so it throws if the
                // options ask for local currency while the quote is null.
                Icons.Add(new InstrumentationModel(InstrumentationType.currency, _priceQuote.Currency));
            }

            base.SetupViewPrintStatus();
        }

        protected override IList<string> PrintLayerIds => Layers?.PrintIds;

        /// <summary>
        /// Reads the price of this instrument from the edition's instrument quotes and the user's
        /// active payments, and works out the print state from them.
        /// </summary>
        private async void GetPeriodicaPrintingStatus()
        {
            try
            {
                if (_userProfileManager.Profile == null)
                {
                    PrintState = PrintState.NotAuthenticated;
                }
                else if (!Parameters.IsInstrumentPrintable)
                {
                    PrintState = PrintState.NotAvailableForVersion;
                }
                else
                {
                    var quotes = await _printPaymentService.PrintInstrumentPrice(Parameters.EditionId);
                    _priceQuote = quotes?.FirstOrDefault(x => x.InstrumentRef == Parameters.InstrumentId || x.InstrumentVersionRef == Parameters.InstrumentVersionId);
                    await RefreshActivePrintRequestsAsync();

                    PrintState = _priceQuote == null ? PrintState.NotAvailableForVersion
                        : _priceQuote.Amount == 0 ? PrintState.Free
                        : IsEditionPurchased(Parameters.InstrumentVersionId) ? PrintState.Purchased
                        : PrintState.NotPurchased;
                }
            }
            catch (Exception ex)
            {
                _log.ErrorException($"Error reading the print price of {Parameters?.InstrumentVersionId}", ex);
                PrintState = PrintState.NotAvailableForVersion;
            }

            SetupViewPrintStatus();
            RaisePropertyChanged(() => PrintState);
            RaisePropertyChanged(() => Price);
            RaisePropertyChanged(() => IsPaid);
            RaisePropertyChanged(() => CanNavigateToPageSelect);
            RaisePropertyChanged(() => CanNavigateToEditionPrinting);
        }

        /// <summary>
        /// The price shows while the print still has to be bought, and the currency with it once
        /// the price is known.
        /// </summary>
        private static (bool ShowPrice, bool ShowLocalCurrency) GetViewPrintOptions(PrintState printState)
        {
            var showPrice = printState == PrintState.NotPurchased || printState == PrintState.PurchaseToPrint;
            return (showPrice, showPrice);
        }

        private void NavigateToEdition()
        {
            NavigateToEditionWindow?.Invoke(_parameters);
        }

        private void NavigateToPageSelector()
        {
            NavigateToPageSelectorWindow?.Invoke(_parameters);
        }
    }
}
