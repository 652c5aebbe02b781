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
        private PrintPaymentResponse _priceQuote;

        public InstrumentPrintViewModel(IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log)
            : base(dialogService, navigationService, webPayementService, printService, printPaymentService, printApiSettings, log)
        {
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
        /// Enable/disable the Select Pages button
        /// </summary>
        public bool CanNavigateToPageSelect => !IsPaid && (_parameters?.IsPageLevelPrintingAllowed ?? false);

        /// <summary>
        /// Enable/disable the "Preview edition" button. Yes button
        /// </summary>
        public bool CanNavigateToEditionPrinting => IsPaid || (_parameters?.IsEditionPrintable ?? false);

        /// <summary>
        /// Override method from base. Sets the title of the yes button
        /// </summary>
        public override string OkButtonLabel => AppResource.Print;

        /// <summary>
        /// Counts as paid when the part is free, or when a successful payment for the edition or
        /// for this instrument is still active.
        /// </summary>
        public override bool IsPaid
        {
            get
            {
                if (_priceQuote != null && _priceQuote.Amount == 0)
                    return true;

                if (ActivePrintRequests == null || _parameters == null)
                    return false;

                ActivePrintRequests.GetLatestSucceededPayments(_parameters.InstrumentId, out var editionPayment, out var instrumentPayments, out _);
                return editionPayment != null || instrumentPayments.Count > 0;
            }
        }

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
            // Icons and Layers are created fresh on every Setup, so items from an earlier setup do
            // not carry over.
            Icons = new List<InstrumentationModel>();
            Layers = new LayerPrintViewModel(Mvx.IoCProvider.Resolve<IAnnotationService>());
            NavigateToEditionCommand = new MvxCommand(NavigateToEdition);
            NavigateToPageSelectCommand = new MvxCommand(NavigateToPageSelector);

            base.Setup(parameter);

            // Runs last so that Icons, Layers and the commands already exist when the price comes
            // back.
            _ = Layers.Setup(parameter.InstrumentVersionId);
            _ = LoadPriceAsync();
        }
        
        public override void CleanUp()
        {
            base.CleanUp();
            // Removes the collection handler that LayerPrintViewModel.Setup added, so the layer
            // list stops raising HasLayers changes for this window.
            Layers?.Cleanup();
        }

        protected override void SetupViewPrintStatus()
        {
            // Cleared first because this runs again on each state change; without it the icons
            // would be added twice.
            Icons?.Clear();

            foreach (var icon in _parameters?.Icons ?? new List<string>())
            {
                Icons?.Add(new InstrumentationModel(icon, null));
            }

            base.SetupViewPrintStatus();
            RaisePropertyChanged(() => CanNavigateToPageSelect);
            RaisePropertyChanged(() => CanNavigateToEditionPrinting);
        }

        protected override IList<string> PrintLayerIds => Layers?.PrintIds;

        /// <summary>
        /// The price of this instrument is taken from the edition's instrument quotes.
        /// </summary>
        private async Task LoadPriceAsync()
        {
            try
            {
                var quotes = await _printPaymentService.PrintInstrumentPrice(_parameters.EditionId);
                _priceQuote = quotes?.FirstOrDefault(x => x.InstrumentRef == _parameters.InstrumentId || x.InstrumentVersionRef == _parameters.InstrumentVersionId);
            }
            catch (Exception ex)
            {
                _log.ErrorException($"Error reading the print price of {_parameters?.InstrumentVersionId}", ex);
            }

            SetupViewPrintStatus();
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
