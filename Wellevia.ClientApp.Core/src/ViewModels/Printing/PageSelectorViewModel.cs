/*
 * Lets the user pick which pages and annotation layers of an instrument to print, and keeps a
 * price for that choice. Setup builds Pages and Layers, subscribes to the Pages events and starts
 * a first price calculation; CleanUp removes those subscriptions, so Setup must run before CleanUp
 * and before any member that reads Pages, Layers or NavLink. A selection the user makes leads
 * ReCalculate to ask the payment service for a cost, store the amount as text and refresh the
 * totals, price and button label. PagesRangeItemModel holds one page range with a selection flag.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Print;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class PageSelectorViewModel : BasePrintViewModel
    {
        PageSelectorOption _pageSelectorOption;
        bool _scaleLayersToFit;
        string _calculatedPrice;
        bool _paidEditionOrInstrument;
        CancellationTokenSource _cts;

        public PageSelectorViewModel(IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log)
            : base(dialogService, navigationService, webPayementService, printService, printPaymentService, printApiSettings, log)
        {
            IsInstrument = true;
            // Passes the base class's stored parameters to the delegate, and does nothing while no
            // delegate has been assigned.
            NavigateToInstrumentCommand = new MvxCommand(() => NavigateToInstrumentWindow?.Invoke(_parameters));
            ExpandPagesCommand = new MvxCommand(() => SelectorOption = PageSelectorOption.Pages);
            ExpandLayersCommand = new MvxCommand(() => SelectorOption = PageSelectorOption.Layers);
        }

        public event EventHandler OnZoomSinglePage;

        public LayerPrintViewModel Layers { set; get; }

        public PagesViewModel Pages { set; get; }

        /// <summary>
        /// False when NavLink is null or has no instrument version id.
        /// </summary>
        public bool CanNavigateToInstrument => !string.IsNullOrEmpty(NavLink?.InstrumentVersionId);

        /// <summary>
        /// Opens the instrument window; set by the main print window.
        /// </summary>
        public Action<PrintNavLink>? NavigateToInstrumentWindow { get; set; }

        public IMvxCommand NavigateToInstrumentCommand { get; set; }

        public IMvxCommand ExpandPagesCommand { set; get; }

        public IMvxCommand ExpandLayersCommand { set; get; }

        public PageSelectorOption SelectorOption
        {
            get => _pageSelectorOption;
            set
            {
                _pageSelectorOption = value!;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads as selected over total, for example "3/12"; Pages must already exist, so this
        /// needs Setup first.
        /// </summary>
        public string TotalPages => $"{Pages.TotalPagesSelected}/{Pages.TotalPages}";

        public string TotalLayers => $"{Layers.TotalLayersSelected}/{Layers.TotalLayers}";

        /// <summary>
        /// An unparsed or missing price is still shown behind a euro sign, so before the first
        /// calculation this reads "€" alone.
        /// </summary>
        public override string Price
        {
            get
            {
                // Only a numeric price can be replaced by the no-payment text, for example "4.5"
                // with the edition purchased shows that text, while "4.5" otherwise shows "€4.5".
                if (double.TryParse(_calculatedPrice, out double priceInEuro))
                {
                    bool editionPurchased = IsEditionPurchased(NavLink.InstrumentVersionId);
                    if (editionPurchased)
                    {
                        return AppResource.NoPaymentRequired;
                    }
                    else
                    {
                        return $"€{_calculatedPrice}";
                    }
                }
                return $"€{_calculatedPrice}";
            }
        }

        public override string OkButtonLabel => CanPrintIsProcessing ? AppResource.Processing : AppResource.Print;

        /// <summary>
        /// True while the print of the chosen pages is being prepared.
        /// </summary>
        public bool CanPrintIsProcessing => PrintService.IsRunning;

        public bool ScaleLayersToFit
        {
            get => _scaleLayersToFit;
            set
            {
                _scaleLayersToFit = value;
                // The recalculation is not awaited; its own catch handles any failure.
                _ = ReCalculate();
            }
        }

        public string InstrumentVerionId => NavLink.InstrumentVersionId;

        /// <summary>
        /// Stays false until a calculation gets a payment response, and once set it never returns
        /// to false.
        /// </summary>
        public override bool IsPaid => _paidEditionOrInstrument;

        #region Methods

        public override void Setup(PrintNavLink parameter)
        {
            // Pages and Layers are created before base.Setup runs; the user id is null when no
            // profile is loaded.
            Layers = new LayerPrintViewModel(Mvx.IoCProvider.Resolve<IAnnotationService>());
            Pages = new PagesViewModel(Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId);

            base.Setup(parameter);

            Pages.Setup(parameter.InstrumentVersionId, parameter.InstrumentPageCount);
            // Layer setup runs without being awaited, so layers may still be loading when the
            // first price is requested.
            _ = Layers.Setup(parameter.InstrumentVersionId);
            Pages.OnZoomPage += Pages_OnZoomPage;
            Pages.OnChangeSelection += Pages_OnChangeSelection;
            // Runs after Pages.Setup because the price request reads the page selection.
            _ = ReCalculate();
        }

        public override void CleanUp()
        {
            // Removes the handlers added in Setup so that Pages no longer reaches this view
            // model.
            Pages.OnZoomPage -= Pages_OnZoomPage;
            Pages.OnChangeSelection -= Pages_OnChangeSelection;
        }

        /// <summary>
        /// Ignores any event whose arguments are not ChangeSelectionEventArgs.
        /// </summary>
        private async void Pages_OnChangeSelection(object sender, EventArgs e)
        {
            if (!(e is ChangeSelectionEventArgs cse))
                return;

            // Only a selection the user made triggers a new price, so reflected or programmatic
            // selections never request a price.
            if (!cse.IsUserIntended)
                return;

            // Runs before the new price arrives, so the page totals update at once; the same
            // notifications run again once the price is stored.
            RaisePriceAndPrintButton();

            _ = ReCalculate();
        }

        void RaisePriceAndPrintButton()
        {
            RaisePropertyChanged(() => TotalPages);
            RaisePropertyChanged(() => Price);
            RaisePropertyChanged(() => OkButtonLabel);
            RaisePropertyChanged(() => CanPrintIsProcessing);
            SetupViewPrintStatus();
        }

        /// <summary>
        /// Pages is null until Setup creates it, which is why it is checked before the processing
        /// flag is copied into it.
        /// </summary>
        protected override void SetupViewPrintStatus()
        {
            base.SetupViewPrintStatus();
            if (Pages != null)
                Pages.CanPrintIsProcessing = CanPrintIsProcessing;
        }

        private void Pages_OnZoomPage(object sender, EventArgs e)
        {
            // Forwards only events raised by a page item, passing that page on as the sender.
            if (sender is PrintPageItemModel page)
                OnZoomSinglePage?.Invoke(page, e);
        }

        /// <summary>
        /// Builds the same request as CalculatePrice but tolerates a missing NavLink or Pages.
        /// </summary>
        protected override PrintPaymentRequest CreatePaymentRequest()
        {
            return new PrintPaymentRequest
            {
                EditionRef = NavLink?.EditionId,
                InstrumentVersionRef = NavLink?.InstrumentVersionId,
                Level = PrintTransactionLevel.Page.ToString(),
                Pages = Pages?.GetUserSelectedItem()
            };
        }

        protected override System.Collections.Generic.IList<int>? PrintPageNumbers => Pages?.SelectedNumbers;

        protected override System.Collections.Generic.IList<string>? PrintLayerIds => Layers?.PrintIds;

        /// <summary>
        /// Returns null while printing is processing, "0" when Pages is missing or the service
        /// returns no response, and otherwise the amount as text.
        /// </summary>
        private async Task<string> CalculatePrice()
        {
            // A null result tells ReCalculate to keep the previous price and skip the property
            // notifications and the price log.
            if (CanPrintIsProcessing)
                return null;

            if (Pages == null) return "0";

            var req = new PrintPaymentRequest
            {
                InstrumentVersionRef = NavLink.InstrumentVersionId,
                EditionRef = NavLink.EditionId,
                Level = PrintTransactionLevel.Page.ToString(),
                Pages = Pages.GetUserSelectedItem()
            };

            PrintPaymentResponse payment = await _printPaymentService.CalculateCost(req);

            if (payment == null)
                return "0";

            bool editionPurchased = IsEditionPurchased(NavLink.InstrumentVersionId);
            // Because IsPaid returns this same field, a purchased edition keeps the flag true for
            // later calculations even if the purchase no longer shows.
            _paidEditionOrInstrument = editionPurchased || this.IsPaid;

            return payment.Amount.ToString();
        }

        async Task ReCalculate()
        {
            // While the print is being prepared no price is requested and the stored price and its
            // display stay as they are.
            if (CanPrintIsProcessing)
                return;

            try
            {
                // Stays 0 when no price was stored yet or it does not parse, so the first
                // log entry reads as a change from 0.
                double previousPrice = 0;
                // The returned flag is ignored because a failed parse leaves zero, the same value
                // as the initial zero.
                double.TryParse(_calculatedPrice, out previousPrice);

                // A newer request cancels this one, so a slower, older price never overwrites it.
                _cts?.Cancel();
                // The local copy is what this call checks later; the field may meanwhile hold a
                // newer source. The token is not passed to the service, so the older request still
                // completes and only its result is dropped.
                var cts = _cts = new CancellationTokenSource();
                string price = await CalculatePrice();

                // For example, call A starts, then call B cancels A's source; if A's response
                // arrives after B's, A sees its cancellation and stores nothing.
                if (price != null && !cts.IsCancellationRequested)
                {
                    _calculatedPrice = price;
                    double.TryParse(_calculatedPrice, out double parsedPrice);
                    RaisePriceAndPrintButton();
                    _log.Trace($"Print price changed from {previousPrice} to {parsedPrice}");
                }
            }
            catch (Exception ex)
            {
                _log?.Warn("Exception while Recalculating", ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// A page range shown to the user; a last page of zero or not above the first marks a single
    /// page.
    /// </summary>
    public class PagesRangeItemModel
    {
        int first;
        int last;
        bool isSelected;
        IMvxCommand clickHandler;

        public PagesRangeItemModel(int first) : this(first, 0)
        {
        }

        public PagesRangeItemModel(int first, int last)
        {
            this.first = first;
            this.last = last;
        }

        /// <summary>
        /// For example (3, 0) and (5, 5) give "3" and "5", while (3, 7) gives "3-7".
        /// </summary>
        public string RangeText => last <= first ? $"{first}" : $"{first}-{last}";

        public int FirstPage
        {
            get { return first; }
            set { first = value; }
        }

        public int LastPage
        {
            get { return last; }
            set { last = value; }
        }

        public IMvxCommand ClickCommand
        {
            get { return clickHandler; }
            set
            {
                clickHandler = value;
            }
        }

        /// <summary>
        /// Raised when the range is selected or unselected.
        /// </summary>
        public event EventHandler IsSelectedChanged;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Setting the current value again raises no event, so listeners hear only real
                // changes.
                if (isSelected == value)
                    return;

                isSelected = value;
                // Raised after the field is updated, so handlers read the new value.
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The range is known by its first page.
        /// </summary>
        public string Id => $"{first}";

        /// <summary>
        /// The scale chosen for the range's pages in the page preview.
        /// </summary>
        public double Ratio { get; set; }
    }
}
