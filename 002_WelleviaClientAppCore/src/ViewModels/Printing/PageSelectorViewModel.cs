#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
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
        string? _calculatedPrice;
        bool _paidEditionOrInstrument;
        bool _canPrintIsProcessing;
        CancellationTokenSource? _cts;

        public PageSelectorViewModel(IDialogService dialogService, IMvxNavigationService navigationService, IWebPaymentService webPayementService, IPrintService printService, IPrintPaymentService printPaymentService, IPrintApiSettings printApiSettings, IMvxLog log)
            : base(dialogService, navigationService, webPayementService, printService, printPaymentService, printApiSettings, log)
        {
            IsInstrument = true;
            NavigateToInstrumentCommand = new MvxCommand(() => NavigateToInstrumentWindow?.Invoke(_parameters));
            ExpandPagesCommand = new MvxCommand(() => SelectorOption = PageSelectorOption.Pages);
            ExpandLayersCommand = new MvxCommand(() => SelectorOption = PageSelectorOption.Layers);
        }

        public event EventHandler? OnZoomSinglePage;

        public LayerPrintViewModel? Layers { set; get; }

        public PagesViewModel? Pages { set; get; }

        public bool CanNavigateToInstrument => !string.IsNullOrEmpty(_parameters?.InstrumentVersionId);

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

        public string TotalPages => $"{Pages?.SelectedNumbers.Count ?? 0}/{Pages?.Items.Count ?? 0}";

        public string TotalLayers => $"{Layers?.PrintIds?.Count ?? 0}/{Layers?.Items.Count ?? 0}";

        public override string Price
        {
            get
            {
                // An unparsable price such as "abc" is not checked for a purchase and is shown as
                // "€abc".
                if (double.TryParse(_calculatedPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out double priceInEuro))
                {
                    // A purchased edition or instrument shows as nothing to pay whatever the
                    // calculated amount is.
                    if (_paidEditionOrInstrument)
                    {
                        return "€0";
                    }
                }
                // The price string is shown as it was calculated, so "4.5" is shown as "€4.5".
                return $"€{_calculatedPrice}";
            }
        }

        public override string OkButtonLabel => CanPrintIsProcessing ? AppResource.PrintPeriod : AppResource.Print;

        /// <summary>
        /// True while a price is being calculated.
        /// </summary>
        public bool CanPrintIsProcessing
        {
            get => _canPrintIsProcessing;
            private set => SetProperty(ref _canPrintIsProcessing, value);
        }

        public bool ScaleLayersToFit
        {
            get => _scaleLayersToFit;
            set
            {
                _scaleLayersToFit = value;
                if (Pages != null)
                    Pages.ScaleLayersToFit = value;
                // Every toggle requests a new price without waiting, and the price label updates
                // only when that request finishes.
                _ = ReCalculate();
            }
        }

        public string? InstrumentVerionId => _parameters?.InstrumentVersionId;

        public override bool IsPaid => _paidEditionOrInstrument;

        #region Methods

        public override void Setup(PrintNavLink parameter)
        {
            Layers = new LayerPrintViewModel(Mvx.IoCProvider.Resolve<IAnnotationService>());
            Pages = new PagesViewModel(Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId);

            base.Setup(parameter);

            Pages.Setup(parameter.InstrumentVersionId, parameter.InstrumentPageCount);
            _ = Layers.Setup(parameter.InstrumentVersionId);
            Pages.OnZoomPage += Pages_OnZoomPage;
            Pages.OnChangeSelection += Pages_OnChangeSelection;
            // The price label stays empty until this first calculation finishes.
            _ = ReCalculate();
        }

        public override void CleanUp()
        {
            base.CleanUp();
            // Removes the handlers added in Setup so that Pages no longer reaches this view
            // model.
            if (Pages != null)
            {
                Pages.OnZoomPage -= Pages_OnZoomPage;
                Pages.OnChangeSelection -= Pages_OnChangeSelection;
                Pages.Cleanup();
            }
            Layers?.Cleanup();
            _cts?.Cancel();
        }

        private void Pages_OnChangeSelection(object? sender, EventArgs e)
        {
            RaisePriceAndPrintButton();

            _ = ReCalculate();
        }

        void RaisePriceAndPrintButton()
        {
            RaisePropertyChanged(() => TotalPages);
            RaisePropertyChanged(() => TotalLayers);
            RaisePropertyChanged(() => Price);
            RaisePropertyChanged(() => OkButtonLabel);
            RaisePropertyChanged(() => CanPrintIsProcessing);
            SetupViewPrintStatus();
        }

        private void Pages_OnZoomPage(object? sender, EventArgs e)
        {
            if (sender is PrintPageItemModel page)
                OnZoomSinglePage?.Invoke(page, e);
        }

        /// <summary>
        /// Selected pages as the print service counts them, zero-based.
        /// </summary>
        private List<int> SelectedPageIndexes => Pages?.SelectedNumbers.Select(x => x - 1).ToList() ?? new List<int>();

        protected override PrintPaymentRequest CreatePaymentRequest()
        {
            return new PrintPaymentRequest
            {
                EditionRef = _parameters?.EditionId,
                InstrumentVersionRef = _parameters?.InstrumentVersionId,
                Level = PrintTransactionLevel.Page.ToString(),
                Pages = SelectedPageIndexes
            };
        }

        protected override IList<int>? PrintPageNumbers => Pages?.SelectedNumbers;

        protected override IList<string>? PrintLayerIds => Layers?.PrintIds;

        private async Task<string?> CalculatePrice()
        {
            // Without a page list there is nothing to price, so "0" is returned and shown as "€0".
            if (Pages == null || _parameters == null) return "0";

            var selectedPages = SelectedPageIndexes;

            // Paid editions, instruments and pages are not charged again.
            var editionOrInstrumentPaid = false;
            IDictionary<int, TimeSpan> paidPages = new Dictionary<int, TimeSpan>();
            if (ActivePrintRequests != null)
            {
                ActivePrintRequests.GetLatestSucceededPayments(_parameters.InstrumentId, out var editionPayment, out var instrumentPayments, out paidPages);
                editionOrInstrumentPaid = editionPayment != null || instrumentPayments.Count > 0;
            }

            _cts?.Cancel();
            _cts = new CancellationTokenSource();

            var payments = selectedPages.Count == 0
                ? new PrintPaymentResponse[0]
                : await _printPaymentService.PrintPagesPrice(_parameters.InstrumentId, new PrintPricingPagesModel { Pages = selectedPages }, _cts.Token);

            if (payments == null)
                return "0";

            // The selection counts as paid once the instrument is paid or every selected page is.
            _paidEditionOrInstrument = editionOrInstrumentPaid || (selectedPages.Count > 0 && selectedPages.All(x => paidPages.ContainsKey(x + 1)));

            var price = payments.Where(x => x.Pages == null || !x.Pages.All(p => paidPages.ContainsKey(p + 1))).Sum(x => x.Amount);
            return price.ToString(CultureInfo.InvariantCulture);
        }

        async Task ReCalculate()
        {
            // While a price is being calculated no other price is requested and the stored price
            // and its display stay as they are.
            if (CanPrintIsProcessing)
                return;

            try
            {
                CanPrintIsProcessing = true;

                string? price = await CalculatePrice();

                if (price != null)
                {
                    _calculatedPrice = price;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                _log.Warn("Exception while Recalculating", ex);
            }
            finally
            {
                CanPrintIsProcessing = false;
                // Notifications run only after the new string is stored, because Price reads
                // the stored string.
                RaisePriceAndPrintButton();
            }
        }

        #endregion
    }

    public class PagesRangeItemModel
    {
        int first;
        int last;
        IMvxCommand clickHandler;

        /// <summary>
        /// A last page of 0 makes this a single-page range.
        /// </summary>
        public PagesRangeItemModel(int first) : this(first, 0)
        {
        }

        public PagesRangeItemModel(int first, int last)
        {
            this.first = first;
            this.last = last;
        }

        /// <summary>
        /// A last page at or below the first shows a single number. For example, (3, 0) shows "3"
        /// and (3, 7) shows "3-7".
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
    }
}
