/*
 * Shows the recently played items of My Library. A LibraryDataAggregator does the loading and
 * filtering through FetchRecentlyPlayed, and its Items collection is exposed as is. The first
 * fetch calls the platform API once for the whole list, converts the entries through the content
 * factory and caches them. Later searches only filter that cache by title, until ViewAppearing or
 * an uploads message clears it. While the view is shown it listens for UploadsChangedMessage, and
 * ViewDisappearing disposes that subscription.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary
{
    public class RecentlyItemsViewModel : MvxViewModel, ILibraryItemsViewModel<ContentItemViewModel>, ISortableListViewModel
    {
        #region Fields

        private readonly IPlatformInvoke<IMyLibraryApi> _myLibraryApi;
        private readonly IDialogService _dialogService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly IMvxNavigationService _navigationService;
        private readonly IMvxMessenger _messenger;
        private readonly IMvxLog _log;
        private readonly LibraryDataAggregator<ContentItemViewModel> _recentlyAggregator;
        private bool _hasAnyItems;
        private IList<ContentItemViewModel> _cachedItems;
        private List<MvxSubscriptionToken> _subscriptionTokens;

        #endregion Fields

        #region Constructors

        public RecentlyItemsViewModel(IPlatformInvoke<IMyLibraryApi> myLibraryApi,
            IDialogService dialogService,
            IUserProfileManager userProfileManager,
            IContentViewModelFactory contentViewModelFactory,
            IMvxNavigationService navigationService,
            IMvxMessenger messenger,
            IMvxLog log,
            IRibbonViewModel ribbonModel)
        {
            _myLibraryApi = myLibraryApi;
            _dialogService = dialogService;
            _userProfileManager = userProfileManager;
            _contentViewModelFactory = contentViewModelFactory;
            _navigationService = navigationService;
            _messenger = messenger;
            _log = log;
            RibbonModel = ribbonModel;

            Title = Localization.Default.GetText("RecentlyPlayed");
            NoItemsLabel = Localization.Default.GetText("MyLibrary_Library_NoItemsLabel");
            ViewOptions = new PageViewModel();
            // FetchRecentlyPlayed is the aggregator's data source, and Items is the aggregator's
            // own collection, so the view shows whatever the aggregator fills in.
            _recentlyAggregator = new LibraryDataAggregator<ContentItemViewModel>(FetchRecentlyPlayed);
            Items = _recentlyAggregator.Items;

            // Completes at once without showing a menu while SortViewModel is null.
            OpenSortMenu = new MvxAsyncCommand<object>(sender => SortViewModel == null ? Task.CompletedTask : _dialogService.ShowContextMenu(SortViewModel, sender));
            // Goes through the SearchTerm setter, so it reloads unless the term is already empty.
            ClearSearchFieldCommand = new MvxCommand(() => SearchTerm = string.Empty);
        }

        #endregion Constructors

        #region Properties

        public string Title { get; }

        public IRibbonViewModel RibbonModel { get; }

        public MvxObservableCollection<ContentItemViewModel> Items { get; }

        public PageViewModel ViewOptions { get; }

        public SortMenuViewModel SortViewModel { get; }

        public IMvxCommand<object> OpenSortMenu { get; }

        public IMvxCommand ClearSearchFieldCommand { get; }

        public string NoItemsLabel { get; }

        public string SearchTerm
        {
            get => _recentlyAggregator.SearchTerm;
            set
            {
                // An equal term returns early so assigning the same text again does not start a
                // reload.
                if (value == _recentlyAggregator.SearchTerm)
                {
                    return;
                }

                // Not awaited, so the change notification goes out before the search finishes.
                _ = Reload(value);
                RaisePropertyChanged(nameof(SearchTerm));
            }
        }

        public bool MoreItemsAvailable => _recentlyAggregator.MoreItemsAvailable;

        public bool HasAnyItems
        {
            get => _hasAnyItems;
            set => SetProperty(ref _hasAnyItems, value);
        }

        #endregion Properties

        #region Public Methods

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            _subscriptionTokens = new List<MvxSubscriptionToken>
            {
                _messenger.Subscribe<UploadsChangedMessage>(UploadChangeHandler)
            };

            // Clearing the cache makes each appearance fetch the list from the API again.
            _cachedItems = null;
            _ = Reload(_recentlyAggregator.SearchTerm);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            Unsubscribe();
        }

        public async Task LoadNextItems()
        {
            await _recentlyAggregator.LoadNextItems();
            UpdateHasAnyItems();
        }

        #endregion Public Methods

        #region Private Methods

        private void Unsubscribe()
        {
            // The ?. covers a call before any ViewAppearing, and setting null makes a second call
            // do nothing.
            _subscriptionTokens?.ForEach(token => token.Dispose());
            _subscriptionTokens = null;
        }

        private void UploadChangeHandler(UploadsChangedMessage message)
        {
            // Uploads appear among the recent items, so the list is fetched again.
            _cachedItems = null;
            _ = Reload(_recentlyAggregator.SearchTerm);
        }

        private async Task Reload(string searchTerm)
        {
            try
            {
                // Cancellation is ignored and platform failures are logged; in both cases
                // HasAnyItems is still updated from whatever the cache holds.
                await _recentlyAggregator.Search(searchTerm);
            }
            catch (OperationCanceledException)
            {
            }
            catch (PlatformInvokeException ex)
            {
                _log?.ErrorException("Loading the recently played items failed", ex);
            }

            UpdateHasAnyItems();
        }

        /// <summary>
        /// The server returns the whole recent list in one strip; it is kept, and a search term
        /// narrows the kept list by title.
        /// </summary>
        private async Task<DataAggregationResult<ContentItemViewModel>> FetchRecentlyPlayed(PageViewModel viewOptions, CancellationToken cancellationToken)
        {
            if (_cachedItems == null)
            {
                // Null when there is no profile; it is passed to the API as is.
                var userId = _userProfileManager.Profile?.UserId;
                var strip = await _myLibraryApi.Invoke(api => api.GetMyLibraryRecentlyPlayedItems(userId, new FilterOptionsV2()));
                // Checked only after the API call, since the token is not passed to Invoke. A
                // cancellation here leaves the cache null, so the next fetch calls the API again.
                cancellationToken.ThrowIfCancellationRequested();

                // A null strip or null Items gives an empty list, and entries the factory turns
                // into null are dropped.
                _cachedItems = (strip?.Items ?? new List<StripItemModel>())
                    .Select(item => _contentViewModelFactory.Create(item, _navigationService))
                    .Where(item => item != null)
                    .ToList();
            }

            // The search term arrives as viewOptions.Filter. For example, " Jazz " is trimmed to
            // "Jazz" and matches the title "Smooth jazz mix" ignoring case. A null title never
            // matches, and an empty or whitespace-only term returns every cached item.
            var term = viewOptions?.Filter;
            // ToList hands the aggregator a new list each time instead of the cache itself.
            var items = string.IsNullOrWhiteSpace(term)
                ? _cachedItems.ToList()
                : _cachedItems.Where(item => item.Title?.IndexOf(term.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();

            return new DataAggregationResult<ContentItemViewModel>(false, items);
        }

        private void UpdateHasAnyItems()
        {
            // A null cache gives false. The count is taken from the whole cache, not from the
            // filtered result, so a search with no matches still leaves HasAnyItems true.
            HasAnyItems = _cachedItems?.Count > 0;
        }

        #endregion Private Methods
    }
}
