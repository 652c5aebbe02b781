/*
 * Holds the page tiles shown when picking pages of an instrument version to print. Setup fills
 * Items with skeleton placeholders, then SwitchHiddenPages fetches the page list and the skipped
 * pages and rebuilds Items with real tiles. HandleRangeBubbles then wires click handlers, selects
 * pages named by preview annotations and narrows Items to a window of pages through RangeBubbles.
 * Selection state lives on the tiles; after each change the _allPagesSelected flag, CanSelectAll
 * and CanClearSelection are refreshed and OnChangeSelection reports the selected page numbers.
 * Loading start and end are broadcast on the messenger around each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    [SuppressMessage("Usage", "AsyncFixer02:Long running or blocking operations under an async method", Justification = "<MessageClass> uses async lock.")]
    public class PagesViewModel : MvxViewModel
    {
        //The special param that marks list of passed annotations
        private const string AnnotationParamKey = "&annotationRefs=";

        protected readonly IPlatformInvoke<IPreviewApi> _previewApi;
        protected readonly IPlatformInvoke<IPrintRequestApi> _printRequestApi;
        protected readonly IAnnotationService _annotationService;
        protected readonly IDialogService _dialogService;
        protected readonly IDefaultImagesProvider _defaultImageProvider;
        protected readonly IPrintApiSettings _printApiSettings;

        /// <summary>
        /// True only after select-all; clearing or clicking any page resets it, which turns
        /// CanSelectAll back on.
        /// </summary>
        private bool _allPagesSelected;
        private bool _canPrintIsProcessing;
        private string _userId;
        private int _pagesCount;
        private bool _showHiddenPages;
        /// <summary>
        /// Snapshot of Items taken when RangeBubbles is set, used to look up tiles for the page
        /// window.
        /// </summary>
        private IList<PrintPageItemModel> _allPages;

        private string _instrumentVersionId;
        /// <summary>
        /// Annotation ids passed through LayersIds; after each load, tiles whose Id is in this list
        /// are selected.
        /// </summary>
        private IList<string> _annotationIdsFromPreview;
        private MvxObservableCollection<PagesRangeItemModel> _rangeBubbles;

        public PagesViewModel(string userId)
        {
            _userId = userId;

            // Services come from the MvvmCross IoC container at construction, so they must be
            // registered before this view model is built.
            _previewApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPreviewApi>>();
            _printRequestApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPrintRequestApi>>();
            _annotationService = Mvx.IoCProvider.Resolve<IAnnotationService>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _defaultImageProvider = Mvx.IoCProvider.Resolve<IDefaultImagesProvider>();
            _printApiSettings = Mvx.IoCProvider.Resolve<IPrintApiSettings>();

            this.SelectAllPagesCommand = new MvxCommand(this.OnClickSelectAllPages);
            this.ClearSelectionPagesCommand = new MvxCommand(this.OnClearSelectionPages);
        }

        /// <summary>
        /// Resolved on every access rather than cached.
        /// </summary>
        private static IMvxMessenger EventMessenger => Mvx.IoCProvider.Resolve<IMvxMessenger>();

        /// <summary>
        /// Loads the pages of an instrument version, which has the given number of pages.
        /// </summary>
        public void Setup(string instrumentVersionId, int pagesCount)
        {
            // Records the version and page count and shows skeleton placeholders at once;
            // SwitchHiddenPages runs asynchronously, so Items may still hold skeletons when Setup
            // returns.
            _instrumentVersionId = instrumentVersionId;
            _pagesCount = pagesCount;
            this.CreateEmptyPages();
            this.SwitchHiddenPages(_showHiddenPages);
        }

        public bool HasPages => this.Items.Count > 0;

        public IList<string> LayersIds
        {
            set
            {
                // Builds the key followed by the ids joined with commas, e.g. ids a and b give
                // "&annotationRefs=a,b", and stores that string in _instrumentVersionId, which the
                // next page fetch then uses as its id. The setter itself only resets Items to
                // skeletons; it fetches nothing.
                EventMessenger.Publish(new PageStartLoadingMessage(this, true));

                var parametrizedUrl = new StringBuilder(value.Count + 1);
                parametrizedUrl.Append(AnnotationParamKey);
                foreach (var annotationId in value)
                {
                    parametrizedUrl.Append(annotationId);
                    parametrizedUrl.Append(",");
                }
                _annotationIdsFromPreview = value;
                // Drops the comma left after the last id.
                parametrizedUrl.Remove(parametrizedUrl.Length - 1, 1);
                _instrumentVersionId = parametrizedUrl.ToString();
                this.CreateEmptyPages();

                EventMessenger.Publish(new PageStartLoadingMessage(this, false));
            }
        }

        public IMvxCommand SelectAllPagesCommand { get; private set; }
        public IMvxCommand ClearSelectionPagesCommand { get; private set; }

        public MvxObservableCollection<PrintPageItemModel> Items { get; } = new MvxObservableCollection<PrintPageItemModel>();

        public event EventHandler OnZoomPage;
        public event EventHandler OnChangeSelection;

        /// <summary>
        /// Computed on each access from the tiles' IsSelected flags, in Items order.
        /// </summary>
        public List<int> SelectedNumbers => this.Items.Where(x => x.IsSelected).Select(x => x.Number).ToList();

        public int TotalPagesSelected => SelectedNumbers.Count;

        /// <summary>
        /// Counts real tiles only; skeleton placeholders are left out.
        /// </summary>
        public int TotalPages => this.Items.Count(x => !x.IsSkeleton);

        /// <summary>
        /// True while the chosen pages are being printed; set by the page selector.
        /// </summary>
        public bool CanPrintIsProcessing
        {
            get => _canPrintIsProcessing;
            set => SetProperty(ref _canPrintIsProcessing, value);
        }

        /// <summary>
        /// The selected pages as zero-based indexes, the way print payments count them.
        /// </summary>
        public List<int> GetUserSelectedItem() => SelectedNumbers.Select(x => x - 1).ToList();

        public MvxObservableCollection<PagesRangeItemModel> RangeBubbles
        {
            get => _rangeBubbles;
            set
            {
                _rangeBubbles = value;
                // Taken before Items is cleared, so tiles outside the window are still kept here.
                _allPages = Items.ToList();

                // A skeleton still in Items lends its cover to placeholders for missing page
                // numbers; when Items holds none, placeholders get a null cover.
                var skeleton = this.Items.FirstOrDefault(x => x.IsSkeleton);
                if (value.Count > 0)
                {
                    Items.Clear();
                    // Only the first bubble is used and its LastPage is exclusive: FirstPage 1 and
                    // LastPage 11 put pages 1 to 10 in Items.
                    for (var i = value.First().FirstPage; i < value.First().LastPage; i++)
                    {
                        var page = _allPages.FirstOrDefault(_ => _.Number == i);
                        if (page == null)
                        {
                            page = new PrintPageItemModel
                            {
                                Number = i,
                                Cover = skeleton?.Cover,
                                IsSkeleton = true
                            };
                        }
                        Items.Add(page);
                    }
                }

                // An empty collection has no first page, so no page gets the zoom handler.
                var currentPage = this.Items.FirstOrDefault(x => x.Number == this.RangeBubbles.FirstOrDefault()?.FirstPage);
                // Only the first page of the window gets the zoom handler, and each set adds it
                // again.
                if (currentPage != null)
                    currentPage.OnZoomPage += this.PageItem_OnZoomPage;
            }
        }

        /// <summary>
        /// True once RangeBubbles has been set while Items held entries.
        /// </summary>
        public bool HasRangeBubbles => _allPages?.Count > 0;

        public bool ScaleLayersToFit 
        {
            set
            {
                // Pages are fetched again with the current hidden-page setting.
                this.SwitchHiddenPages(_showHiddenPages);
            }
        }

        public bool ShowHiddenPages
        {
            get => _showHiddenPages;
            set
            {
                // Any set, even to the same value, triggers a full reload of the pages.
                _showHiddenPages = value;
                this.SwitchHiddenPages(value);
            }
        }

        public bool AllPagesSelected
        {
            set
            {
                // Repeating the current value changes nothing and raises no notifications.
                if (_allPagesSelected == value)
                    return;

                _allPagesSelected = value;

                var itemsToChange = Items.ToList();

                // Applies to every entry in Items, placeholders included; OnChangeSelection is not
                // raised here.
                foreach (var i in itemsToChange)
                    i.IsSelected = value;
                RaisePropertyChanged(nameof(CanSelectAll));
                RaisePropertyChanged(nameof(CanClearSelection));
            }
        }

        public string SelectedPages
        {
            get
            {
                // Compresses the selected numbers into ranges: pages 1, 2, 3, 5, 7, 8 give
                // "1-3,5,7-8".
                var list = Items.Where(_ => _.IsSelected).Select(_ => _.Number).ToList();

                var selectionString = new StringBuilder();
                for (var i = 0; i < list.Count; i++)
                {
                    var pageNumber = list[i];

                    // A page that continues a run is written only if it ends that run, as "-n";
                    // any other page starts a new entry, comma-separated after the first.
                    if (i > 0 && pageNumber - 1 == list[i - 1])
                    {
                        if (i + 1 == list.Count || list[i] + 1 != list[i + 1])
                            selectionString.Append("-" + pageNumber);
                    }
                    else
                        selectionString.Append((i > 0 ? "," : "") + (pageNumber));
                }

                return selectionString.ToString();
            }
        }

        public bool CanClearSelection => Items.Count(_ => _.IsSelected) > 0;

        public bool CanSelectAll => _allPagesSelected == false;

        /// <summary>
        /// Stops each tile's print countdown.
        /// </summary>
        public void Cleanup()
        {
            foreach (var i in this.Items)
                i.Cleanup();
        }

        /// <summary>
        /// Clears all pre-selection, then pre-selects tiles numbered start to end inclusive; (0, 0)
        /// only clears. E.g. (3, 5) marks pages 3, 4 and 5 if they are in Items.
        /// </summary>
        public void PreSelectPages(int start, int end)
        {
            Items.ToList().ToList().ForEach(i => i.IsPreSelected = false);

            if (start == 0 && end == 0)
                return;

            var itemsToChange = Items.ToList().ToList().Where(i => i.Number >= start && i.Number <= end);
            foreach (var i in itemsToChange)
                i.IsPreSelected = true;
        }

        public void CommitRangeSelection()
        {
            // Promotes pre-selected tiles to selected and clears pre-selection; tiles already
            // selected stay selected, so a range only adds pages.
            Items.ToList().ToList().ForEach(x =>
            {
                if (x.IsPreSelected)
                    x.IsSelected = true;

                x.IsPreSelected = false;
            });

            RaisePropertyChanged(() => CanClearSelection);
            RaisePropertyChanged(() => CanSelectAll);

            // Passes true here, where HandleRangeBubbles passes false after a load.
            this.OnChangeSelection?.Invoke(this, new ChangeSelectionEventArgs(SelectedNumbers, true));
        }

        /// <summary>
        /// Fills Items with 1 + 2 × PrepageCount references to one skeleton tile numbered 0 with
        /// the blank cover; PrepageCount 2 gives 5 placeholders.
        /// </summary>
        private void CreateEmptyPages()
        {
            var skeleton = new PrintPageItemModel
            {
                Number = 0,
                Cover = _defaultImageProvider.Blank,
                IsSkeleton = true
            };

            var prepageCount = _printApiSettings.PrepageCount;

            Items.Clear();
            for (var i = 0; i < 1 + prepageCount * 2; i++)
                Items.Add(skeleton);
        }

        /// <summary>
        /// Being async void, callers cannot await it, so every failure is handled inside and each
        /// call rebuilds Items on its own.
        /// </summary>
        private async void SwitchHiddenPages(bool value)
        {
            try
            {
                // Copied before awaiting so this load filters with the id and count it started
                // with, even if the fields change during the fetch.
                string instrumentVersionId = _instrumentVersionId;
                int pagesCount = _pagesCount;

                EventMessenger.Publish(new PageStartLoadingMessage(this, true));

                var layersList = await _previewApi.Invoke(api => api.GetInstrumentPages(instrumentVersionId));
                // Pages skipped in the score viewer are marked so a click blanks them.
                var skippedPages = await _annotationService.GetSkippedPageNumbersBy(instrumentVersionId) ?? new List<int>();

                // An empty list counts as a failure and reaches the general handler, which
                // restores skeletons and logs.
                if (!layersList.Any())
                    throw new NullReferenceException("Gor nothing from layers metadata");

                Items.Clear();

                foreach (var layerItem in layersList)
                {
                    int _pn = layerItem.PageNumber;
                    int pn = _pn;
                    // Keeps pages numbered 1 to pagesCount, and blank pages only when hidden pages
                    // are shown.
                    if ((value || !layerItem.IsBlankPage) && _pn > 0 && _pn <= pagesCount)
                    {
                        // With hidden pages shown, pages 1 to 6 start selected; otherwise no page
                        // starts selected.
                        var newItem = new PrintPageItemModel
                        {
                            Number = pn,
                            Id = layerItem.PageId,
                            Cover = $"{_printApiSettings.PreviewCoverPath}{layerItem.PageId}",
                            IsSkipped = skippedPages.Contains(pn),
                            IsSelected = _showHiddenPages && _pn >= 1 && _pn <= 6
                        };

                        Items.Add(newItem);
                    }
                }

                HandleRangeBubbles();

                EventMessenger.Publish(new PageStartLoadingMessage(this, false));
            }
            catch (PlatformInvokeException ex) when ((int?)ex.StatusCode >= 500)
            {
                // Server errors with status 500 or above reset to skeletons, close open popups and
                // show the message and content; other failures only reset and log.
                this.CreateEmptyPages();

                EventMessenger.Publish(new PageStartLoadingMessage(this, false));

                await _dialogService.CloseAllPopups();

                await _dialogService.ShowAsync(ex.Message + ": " + ex.Content
                    , "Apologies"
                    , "OK"
                    , null);
            }
            catch(Exception ex)
            {
                this.CreateEmptyPages();
                EventMessenger.Publish(new PageStartLoadingMessage(this, false));
                MvxLog.Instance.ErrorException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Relays a tile's zoom request, keeping the tile as sender.
        /// </summary>
        private void PageItem_OnZoomPage(object sender, EventArgs e)
        {
            this.OnZoomPage?.Invoke(sender, null);
        }

        private void OnClickSelectAllPages()
        {
            this.AllPagesSelected = true;
        }

        private void OnClearSelectionPages()
        {
            // Clears every tile and the select-all flag so select-all is enabled again.
            Items.ToList().ToList().ForEach(x => x.IsSelected = false);

            _allPagesSelected = false;

            RaisePropertyChanged(() => CanClearSelection);
            RaisePropertyChanged(() => CanSelectAll);
        }

        /// <summary>
        /// For normal tiles, toggles selection and reports it; for tiles skipped in the score
        /// viewer, toggles IsBlankPage and mirrors it into SkippedByUser, which drives the tile's
        /// Hidden and IsPaid.
        /// </summary>
        private void PageItem_OnClick(object sender, EventArgs e)
        {
            if (!(sender is PrintPageItemModel pageItem))
                return;

            if (!pageItem.IsSkipped)
            {
                pageItem.IsSelected = !pageItem.IsSelected;

                _allPagesSelected = false;
                RaisePropertyChanged(() => CanClearSelection);
                RaisePropertyChanged(() => CanSelectAll);

                this.OnChangeSelection?.Invoke(this, new ChangeSelectionEventArgs(SelectedNumbers, true));
            }
            else
            {
                pageItem.IsBlankPage = !pageItem.IsBlankPage;
                pageItem.SkippedByUser = pageItem.IsBlankPage;
            }            
        }

        private void HandleRangeBubbles()
        {
            // Unsubscribing first keeps a tile from getting the handler twice when the same tiles
            // are wired again; removing an absent handler does nothing.
            this.Items.Where(x => !x.IsSkeleton).ToList().ForEach(_ => _.OnClick -= this.PageItem_OnClick);

            foreach (var x in this.Items.Where(x => !x.IsSkeleton))
                x.OnClick += this.PageItem_OnClick;

            //Selecting page from prewew
            if (_annotationIdsFromPreview?.Any() == true)
            {
                // ToList forces the Select to run; it only sets IsSelected and its result is
                // discarded.
                Items.ToList().Select(x =>
                {
                    if (_annotationIdsFromPreview.Contains(x.Id))
                        x.IsSelected = true;

                    return x;
                }).ToList();
            }

            var rangeViewCount = _printApiSettings.RangeViewCount;
            // With at least RangeViewCount entries, one bubble starting at the first real page and
            // spanning RangeViewCount pages is set, which narrows Items; first page 1 and
            // RangeViewCount 10 give a bubble from 1 to 11. With fewer entries Items keeps all
            // pages.
            if (Items.Count >= rangeViewCount)
                this.RangeBubbles = new MvxObservableCollection<PagesRangeItemModel> { new PagesRangeItemModel(Items.FirstOrDefault(X => X.IsSkeleton == false).Number,
                                                    Items.FirstOrDefault(X => X.IsSkeleton == false).Number + rangeViewCount ) };

            RaisePropertyChanged(() => CanClearSelection);
            RaisePropertyChanged(() => CanSelectAll);

            // Passes false here, where user actions pass true.
            this.OnChangeSelection?.Invoke(this, new ChangeSelectionEventArgs(SelectedNumbers, false));
        }
    }
}
