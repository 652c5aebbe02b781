/*
 * Feeds the All tab of the preset symbol picker with paged results from the preset symbol service,
 * grouped by category title into Items. Typing into SearchTerm waits 400 ms and then runs
 * SearchAsync, while Refresh runs it at once. Both cancel the previous request through the shared
 * _cts, and a one-slot semaphore lets only one SearchAsync change the list at a time. A term that
 * passes the validation pattern switches to the search page options; anything else uses the
 * default browse options, and each keeps its own continuation token. Search pages replace Items,
 * while browse pages are merged into the symbols already shown and regrouped by category.
 */
using System;
using System.Linq;
using System.Threading;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Localization;
using Wellevia.ClientApp.ScoreViewer.Utils;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public partial class PresetSymbolsAllViewModel : BasePresetSymbolViewModel
    {
        /// <summary>
        /// IsMatch is not anchored, so a term passes if it contains a digit or two word characters
        /// or spaces in a row. "7" and "ab" search, while "a" or "-" alone fall back to browsing.
        /// </summary>
        private const string SearchTermValidationPattern = @"(\d+)|([\w ]{2,})";

        /// <summary>
        /// Initial and maximum count are one. SearchAsync holds it for the whole request, so a
        /// second request waits, or is cancelled while waiting, until the first releases it.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;

        private IConnectivitySettings _connectivitySettings;
        private bool _isMoreDataAvailable;
        private Lazy<Core.Utils.Timer> _debounceTimer;

        private Action<bool> _allSearchCallback;
        private Action _internetConnectionCallback;
        /// <summary>
        /// Belongs to the latest Refresh or debounce. Each new one cancels the previous source, and
        /// losing the connection cancels it too.
        /// </summary>
        private CancellationTokenSource _cts;

        public string _searchTerm;
        public bool _isDataAvailable;
        public bool _isInternetAvailable;
        /// <summary>
        /// Browse and search each keep their own paging state, so leaving a search goes back to the
        /// browse continuation token.
        /// </summary>
        private PageViewModel _viewOptionsByDefault;
        private PageViewModel _viewOptionsBySearch;
        private ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>> _items;
        private bool _isSearchRequired;
        /// <summary>
        /// Points at one of the two options above; SearchAsync and SetupContinuationToken switch
        /// it.
        /// </summary>
        private PageViewModel _viewOptions;

        public bool IsMoreDataAvailable { get => _isMoreDataAvailable; private set => RaiseAndSetIfChanged(ref _isMoreDataAvailable, value); }

        /// <summary>
        /// Typing waits this long for more keystrokes before the search starts.
        /// </summary>
        private const int SearchDebounceMilliseconds = 400;

        public PresetSymbolsAllViewModel(IPresetSymbolService presetSymbolService)
            : base(presetSymbolService, MvvmCross.Mvx.IoCProvider.Resolve<IPresetSymbolsSettingsService>(), MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Logging.IMvxLog>())
        {
            _semaphore = new SemaphoreSlim(1, 1);
            _viewOptionsByDefault = new PageViewModel();
            _viewOptionsBySearch = new PageViewModel();
            _viewOptions = _viewOptionsByDefault;
            _items = new ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>>();
            // Callbacks start as no-ops so they can be invoked without null checks.
            _allSearchCallback = _ => { };
            _internetConnectionCallback = () => { };
            // Clearing goes through SearchTerm, so it also debounces and then reloads the browse
            // list.
            ClearSearchFieldCommand = new MvxCommand(() => SearchTerm = string.Empty);
        }

        protected override Wellevia.ClientApp.Core.Models.PresetSymbolTab FilterType => Wellevia.ClientApp.Core.Models.PresetSymbolTab.All;

        public async void StartUp(bool isSelectionFavourite)
        {
            // Reselection waits for the list to load. A cancelled Refresh returns normally, so
            // this still runs on whatever Items holds.
            await Refresh();
            ReselectLastChosenPresetSymbol();
        }

        /// <summary>
        /// Lists the symbols found for the search term (all of them when it is empty); a newer
        /// refresh or keystroke cancels it.
        /// </summary>
        public async System.Threading.Tasks.Task Refresh()
        {
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            try
            {
                // Cancellation, whether while waiting for the semaphore or during the query, ends
                // here silently.
                await SearchAsync(_cts.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void FavoriteSymbolChanged(string id, bool isFavorite)
        {
            // The same id can appear in several groups, so every matching item is updated, not
            // just the first.
            foreach (var item in Items.Values.SelectMany(category => category).Where(item => item.Id == id))
                item.IsInFavorite = isFavorite;
        }

        /// <summary>
        /// Searches once the term has stayed the same for a moment; a newer keystroke cancels the
        /// wait.
        /// </summary>
        private async void TriggerSearchDebounce()
        {
            _cts?.Cancel();
            // The local copy keeps this call on its own token after a later keystroke has replaced
            // _cts.
            var cts = _cts = new CancellationTokenSource();
            try
            {
                // A keystroke within 400 ms cancels this delay, so only the last of several quick
                // keystrokes searches.
                await System.Threading.Tasks.Task.Delay(SearchDebounceMilliseconds, cts.Token);
                await SearchAsync(cts.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private async System.Threading.Tasks.Task SearchAsync(CancellationToken cancellationToken)
        {
            // When cancelled, WaitAsync throws before the try, so no Release is owed in that case.
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                _isSearchRequired = !string.IsNullOrWhiteSpace(_searchTerm)
                    && System.Text.RegularExpressions.Regex.IsMatch(_searchTerm, SearchTermValidationPattern);
                // For example, "ab" uses the search options with Filter "ab", and an empty term
                // uses the browse options with no filter.
                ViewOptions = _isSearchRequired ? _viewOptionsBySearch : _viewOptionsByDefault;
                ViewOptions.Filter = _isSearchRequired ? _searchTerm : null;
                PrepareForRequest();
                // Read after switching options: when the chosen options hold no continuation
                // token, this request starts from the top.
                var firstPage = string.IsNullOrEmpty(ViewOptions.ContinuationToken);
                var result = await _presetSymbolService.SearchPresetSymbols(new PageableQuery(ViewOptions), cancellationToken);
                var settings = await _presetToolWindowSettings.LoadPresetToolSettings();
                // A first page (a new search, the search cleared, the list opened again) takes the
                // place of the symbols listed; a further page adds to them.
                if (firstPage)
                    Items = new ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>>();
                // A null result is treated as an empty page with no token, so the list is still
                // rebuilt and the flags below are reset.
                AddPresetSymbols(result ?? new PagedResultModel<PresetSymbolSearchViewModel>(new List<PresetSymbolSearchViewModel>(), null), settings);
                IsMoreDataAvailable = !string.IsNullOrEmpty(result?.ContinuationToken);
                // Count here is the number of category groups, not of symbols, so any non-empty
                // group makes it true.
                IsDataAvailable = Items.Count() > 0;
                _allSearchCallback(Items.Count() > 0);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        #region Collection properties

        public Action<bool> AllSearchCallback
        {
            // Null is replaced by a no-op so SearchAsync can call it unguarded.
            set => _allSearchCallback = value ?? (_ => { });
        }

        public Action InternetConnectionCallback
        {
            set => _internetConnectionCallback = value ?? (() => { });
        }

		public string NoResults => $"{Literal.NoResultsForSymbol} {_searchTerm}";

        public string SearchTerm
        {
            set
            {
                if (_searchTerm != value)
                {
                    _searchTerm = value;

                    TriggerSearchDebounce();
                }
            }
        }

        public bool IsDataAvailable
        {
            set => RaiseAndSetIfChanged(ref _isDataAvailable, value);
        }

        public bool IsInternetAvailable
        {
            set
            {
                if (_isInternetAvailable != value)
                {
                    _isInternetAvailable = value;
                    // The callback runs on every change, and going offline also cancels a pending
                    // delay or request.
                    _internetConnectionCallback();

                    if (!value)
                        _cts?.Cancel();
                }
            }
        }

        public string SearchPlaceHolder => Literal.PresetToolPresetSymbolSearch;

        public IMvxCommand ClearSearchFieldCommand { get; }

        public PageViewModel ViewOptions
        {
            get => _viewOptions;
            // Plain setter with no change notification.
            set => _viewOptions = value;
        }

        public ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>> Items { get => _items; private set => RaiseAndSetIfChanged(ref _items, value); }

        #endregion

        protected override void ReselectLastChosenPresetSymbol()
        {
			// Flattened once, so the selection changes on these same item instances.
			var allItems = Items.Values.ToList().SelectMany(category => category);

			// Only the first selected item with an empty description is cleared before the
			// remembered id is marked again.
			var lastItemSelected = allItems.FirstOrDefault(p => string.IsNullOrEmpty(p.Description) && p.IsSelected);
			if (lastItemSelected is { })
			{
				lastItemSelected.IsSelected = false;
			}

			//INFO After unselecting previous symbol, then select the current Symbol
			MarkAsSelectedLastChosenPresetSymbol(allItems.ToList());
        }

        public override void ChangePresetSymbolVisualType(PresetSymbolChangeType changeType, object changeValue)
            => ApplyVisualChangesOnPresetSymbols(Items.Values.SelectMany(vpc => vpc).ToList(), changeType, changeValue);

        /// <summary>
        /// Sets IsDataAvailable to true while the current options hold no data; otherwise it keeps
        /// its previous value.
        /// </summary>
        protected void PrepareForRequest()
            => IsDataAvailable = ViewOptions.Data.Count <= 0 || _isDataAvailable;

        private void SetupContinuationToken(string continuationToken, bool isSearchRequired)
        {
            // An empty token means there is no further page. ViewOptions goes back to the browse
            // options, and both tokens are left as they were.
            if (string.IsNullOrWhiteSpace(continuationToken))
            {
            	ViewOptions = _viewOptionsByDefault;
                return;
            }

            // The token is stored on the options of the mode that produced this page, so the next
            // request in that mode continues from it.
            if (isSearchRequired)
            {
                _viewOptionsBySearch.ContinuationToken = continuationToken;
            }
            else
            {
                _viewOptionsByDefault.ContinuationToken = continuationToken;
            }
        }

        private void AddPresetSymbols(PagedResultModel<PresetSymbolSearchViewModel> presetSymbolsAllResult,
            PresetToolWindowSettings settings)
        {
            //1. Order and manage continuation token - start

            //When in search required: Keep last loaded method as DEFAULT view options and to have access to its continuation token
            //Before presenting new data..
            //-configures ViewOptions to cover required data to load in the following short scroll down to bottom of the list
            //-collects the continuation token required for subsequent requests
            var required = presetSymbolsAllResult.ContinuationToken;
            SetupContinuationToken(required, _isSearchRequired);

            //2. Order and manage continuation token - end

            //3. Groups paginated list of symbol view models by their category start

            var placementComparer = Comparer<PresetSymbolSearchViewModel>.
                Create((x, y) => ((int)settings.SortBy).CompareTo((int)settings.Sequence));

            ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>> items = new ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>>();
            foreach (var item in presetSymbolsAllResult.Items.OrderBy(o => o, placementComparer))
            {
                // Symbols without a category title are grouped under the empty string.
                var categoryName = item.PresetSymbolCategoryTitle ?? string.Empty;
                var symbolViewModel = new PresetSymbolCollectionItemViewModel(item,
                    settings.Size,
                    settings.Color,
                    ItemSelectionCommand);

                // Within a group, symbols keep the order in which they were enumerated.
                if (items.TryGetValue(categoryName, out var current))
                {
                    current.Add(symbolViewModel);
                }
                else
                {
                    var @default = new List<IPresetSymbolCollectionItemViewModel>
                    {
                        symbolViewModel
                    };
                    items.Add(categoryName, @default);
                }
            }

            //3. Groups paginated list of symbol view models by their category - end

            //4. Based on a search criteria (not required):
            //- Show the search results
            //- Hide the loading in case it's not the first Default page
            //By default:
            //- add to the already displayed ones
            //- Hide the loading in case it's not the first Default page
            Items = _isSearchRequired ? items : new ObservableDictionary<string, List<IPresetSymbolCollectionItemViewModel>>(Items
                          .SelectMany(dict => dict.Value)
                          .Concat(items.SelectMany(dict => dict.Value))
                          .GroupBy(x => x.PresetSymbolCategoryRef)
                          .ToDictionary(d => _presetSymbolService.PresetSymbolsAll.Items.First(x => x.PresetSymbolCategoryRef == d.Key).PresetSymbolCategoryTitle ?? string.Empty, d => d.ToList()));

            // Items has just been replaced. In search mode it holds this page's groups only. In
            // browse mode it holds the earlier symbols plus this page's, regrouped by category
            // reference and keyed by the title of the first symbol with that reference in the
            // service's PresetSymbolsAll list; First throws if none has it. For example, a browse
            // group Strings [a, b] and a page with Strings [c] give Strings [a, b, c]. The new
            // view models start unselected, so the remembered id is marked again.
            MarkAsSelectedLastChosenPresetSymbol(Items.Values.ToList()
                .SelectMany(category => category).ToList());
        }
    }
}
