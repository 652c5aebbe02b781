#nullable enable
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Messages.Print;
using Wellevia.ClientApp.Core.Services.Payment;
using Wellevia.ClientApp.Core.ViewModels.Payments;
using Wellevia.ClientApp.ScoreViewer.Shared.Data.Models.Print;
using Wellevia.Platform.Contracts.Print;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class PageSelectorViewModel : BasePrintViewModel
    {
        PageSelectorOption _pageSelectorOption;
        bool _scaleLayersToFit;
        string _calculatedPrice;
        bool _paidEditionOrInstrument;
        CancellationTokenSource _cts;

        public event EventHandler OnZoomSinglePage;

        public LayerPrintViewModel Layers { set; private get; }

        public PagesViewModel Pages { set; get; }

        public bool CanNavigateToInstrument => NavLink.HasInstrument;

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

        public string TotalPages => $"{Pages.TotalPagesSelected}/{Pages.TotalPages}";

        public string TotalLayers => $"{Layers.TotalLayersSelected}/{Layers.TotalLayers}";

        public override string Price
        {
            get
            {
                // An unparsable price such as "abc" is not checked for a purchase and is shown as
                // "€abc".
                if (double.TryParse(_calculatedPrice, out double priceInEuro))
                {
                    // A purchased edition shows as free whatever the calculated amount is.
                    bool editionPurchased = ApplicationService.IsEditionPurchased(NavLink.InstrumentVersionId);
                    if (editionPurchased)
                    {
                        return AppTexts.Free;
                    }
                    else if (priceInEuro == 0 &&
                             ScaleLayersToFit == false &&
                             SelectorOption == PageSelectorOption.ExtractPages &&
                             Pages.TotalPagesSelected.Equals(Pages.TotalPages))
                    {
                        // This means that we're doing the pages ExtractPages and the all the pages are
                        // selected
                        return AppTexts.WholeScore;
                    }
                    else
                    {
                        // The price string is shown as the service returned it, so "4.5" is shown
                        // as "€4.5".
                        return $"€{_calculatedPrice}";
                    }
                }
                return $"€{_calculatedPrice}";
            }
        }

        public override string OkButtonLabel => CanPrintIsProcessing ? AppTexts.ProcessingLabel : AppTexts.Print;

        public bool ScaleLayersToFit
        {
            get => _scaleLayersToFit;
            set
            {
                _scaleLayersToFit = value;
                // Every toggle requests a new price without waiting, and the price label updates
                // only when that request finishes.
                _ = ReCalculate();
            }
        }

        public string InstrumentVerionId => NavLink.InstrumentVersionId;

        public override bool IsPaid => _paidEditionOrInstrument;

        #region Methods

        public override void Setup(PrintNavLink parameter)
        {
            base.Setup(parameter);
            if (NavLink.OpenConfiguration is PrintConfig config)
            {
                SelectorOption = config.PageSelectorOption;
                Pages.SetOpenConfiguration(config);
            }
            // Runs before the page events are subscribed, so the first visibility check uses the
            // configuration applied above.
            ShowExpandLayers();
            Pages.OnZoomPage += Pages_OnZoomPage;
            Pages.OnSwitchCollection += Pages_OnSwitchCollection;
            Pages.OnChangeSelection += Pages_OnChangeSelection;
            // The price label stays empty until this first calculation finishes.
            _ = ReCalculate();
        }

        public override void CleanUp()
        {
            // Removes the three handlers added in Setup so that Pages no longer reaches this view
            // model.
            Pages.OnZoomPage -= Pages_OnZoomPage;
            Pages.OnSwitchCollection -= Pages_OnSwitchCollection;
            Pages.OnChangeSelection -= Pages_OnChangeSelection;
        }

        private void Pages_OnSwitchCollection(object sender, EventArgs e)
        {
            ShowExpandLayers();
        }

        private async void Pages_OnChangeSelection(object sender, EventArgs e)
        {
            if (!(e is ChangeSelectionEventArgs cse))
                return;

            // Both modes always need at least one selected page, so an empty selection falls back
            // to the first page before it is reflected in the view.
            if (SelectorOption is PageSelectorOption.ExtractPages or PageSelectorOption.JumpPage)
            {
                if (cse.SelectedPages.Count == 0)
                    cse.SelectedPages.Add(Pages.FirstPage.PageNumber); // otherwise NO VALUE pops up when zero pages for self play

                // The first page's zoom is applied to the reflected selection.
                await Pages.ReflectSelection(cse.SelectedPages, Pages.FirstPage.ApplyZoom);
                ShowExpandLayers();
            }

            // Only a selection the user made changes the page order and triggers a new price, so
            // reflected or programmatic selections never request a price.
            if (!cse.IsUserIntended)
                return;

            Pages.AdjustPagesOrder(cse.SelectedPages);
            RaisePriceAndPrintButton();

            _ = ReCalculate();
        }

        void RaisePriceAndPrintButton()
        {
            RaisePropertyChanged(() => TotalPages);
            RaisePropertyChanged(() => Price);
            RaisePropertyChanged(() => OkButtonLabel);
            RaisePropertyChanged(() => CanPrintIsProcessing);
            // Also copies the processing state into Pages so the page list agrees with the print
            // button.
            SetupViewPrintStatus();
        }

        protected override void SetupViewPrintStatus()
        {
            base.SetupViewPrintStatus();
            if (Pages != null)
                Pages.CanPrintIsProcessing = CanPrintIsProcessing;
        }

        private void Pages_OnZoomPage(object sender, EventArgs e)
        {
            if (sender is PrintPageItemModel page)
                OnZoomSinglePage?.Invoke(page, e);
        }

        private async Task<string> CalculatePrice()
        {
            // A null result tells ReCalculate to keep the previous price and skip the property
            // notifications and telemetry.
            if (CanPrintIsProcessing)
                return null;

            // Without a page list there is nothing to price, so "0" is returned and shown as "€0".
            if (Pages == null) return "0";

            int totalPagesItem = Pages.TotalPagesSelected;

            LayerSelectionViewModel layerSelection = Layers.GetUserSelectedLayerOnly();

            var req = new PrintPaymentRequest
            {
                InstrumentVersionId = NavLink.InstrumentVersionId,
                EditionVersionId = NavLink.EditionVersionId,
                PageItemIds = Pages.GetUserSelectedItem(),
                LayerIds = layerSelection.SelectedLayers,
                Markings = SelectedMarkings,
                Tempo = ExtraTempo,
                Annots = layerSelection.AnnotsVisible,
                JumpPage = SelectorOption == PageSelectorOption.JumpPage,
                IsPartOfScore = SelectorOption != PageSelectorOption.ExtractPages,
                InitialPageSize = Pages.PageItemSize,
                ShouldScaleToFit = ScaleLayersToFit,
                LayerOverlayCount = layerSelection.CountLayerForOverlay
            };

            PrintPaymentResponse payment = await ApplicationService.Payment.CalculateCost(req);

            if (payment == null)
                return "0";

            bool editionPurchased = ApplicationService.IsEditionPurchased(NavLink.InstrumentVersionId);
            // Stays true once set, because the previous IsPaid value is ORed in, even if a later
            // purchase check returns false.
            _paidEditionOrInstrument = editionPurchased || this.IsPaid;

            return payment.Price.ToString();
        }

        async Task ReCalculate()
        {
            // While the view model is busy no price is requested and the stored price and its
            // display stay as they are.
            if (IsBusy)
                return;

            try
            {
                // Stays 0 when no price was stored yet or it does not parse, so the first
                // telemetry event reads as a change from 0.
                double previousPrice = 0;
                double.TryParse(_calculatedPrice, out previousPrice);

                string price = await CalculatePrice();

                if (price != null)
                {
                    _calculatedPrice = price;
                    double.TryParse(_calculatedPrice, out double parsedPrice);
                    // Notifications run only after the new string is stored, because Price reads
                    // the stored string.
                    RaisePriceAndPrintButton();
                    ApplicationService.App.Telemetry.LogPrintPriceChanged(previousPrice, parsedPrice);
                }
            }
            catch (Exception ex)
            {
                ApplicationService.App.Log?.LogWarning(ex, "Exception while Recalculating");
            }
        }

        private void ShowExpandPages()
        {
            bool expandVisible = false;

            // Changing drop down page list to jump to precise page, no multi-select available on this option
            if (SelectorOption == PageSelectorOption.JumpPage)
            {
                expandVisible = true;
            }
            else
            {
                // Check whether all page items group is available
                bool hasAllGroup = Pages.HasAllGroup();

                // Both branches give the same count, so the number of ranges does not depend on
                // the all-pages group.
                int totalCount = hasAllGroup ? Pages.PageRanges.Count() : Pages.PageRanges.Count();

                // Total page groups are whether 1 group and no all group
                expandVisible = !(totalCount == 1 && !hasAllGroup);
            }

            if (expandVisible)
            {
                ExpandButtonVisible?.Invoke(this, ExpandButtonViewType.Pages);
            }
        }

        private void ShowExpandLayers()
        {
            bool visible = false;

            // Either removing all the layer annotations or turning on/off all layers are
            // effectively the same 'UpdateForAllSelectedLayers'
            // This is the same logic used to turn on and off all of the layers
            if (PrintOptions.UpdateForAllSelectedLayers)
            {
                visible = Layers.HasMultipleGroups();
            }
            else
            {
                // A single-page context, either JumpPage or an initial page index from the
                // navigation link, checks only the layers of the current page.
                if (SelectorOption == PageSelectorOption.JumpPage || NavLink.InitPageIndex != null)
                {
                    visible = Layers.HasAnyLayersForPage(Pages.CurrentPageIndex);
                }
                else
                {
                    // Getting here means that there are and multi-selectable pages
                    var context = new SelectionChangeContext
                    {
                        UserGesture = false,
                        SelectedValues = Pages.GetUserSelectedItem()
                    };
                    visible = Layers.HasPagesWithMultipleGroups(context);
                }
            }

            if (visible)
            {
                ExpandButtonVisible?.Invoke(this, ExpandButtonViewType.Layers);
            }

            // Refreshed here because this runs on setup and on every collection or selection
            // change, before any price arrives.
            _paidEditionOrInstrument = ApplicationService.IsEditionPurchased(NavLink.InstrumentVersionId) || this.IsPaid;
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
            set { first = value; }
        }

        public int LastPage
        {
            set { last = value; }
        }

        public IMvxCommand ClickCommand
        {
            set
            {
                clickHandler = value;
            }
        }
    }
}
