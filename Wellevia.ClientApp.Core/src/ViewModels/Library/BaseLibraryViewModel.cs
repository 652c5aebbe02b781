/*
 * Base for library lists that load in pages. A subclass's GetItems fetches one page using the
 * shared view options and appends it to Items, while this class decides when a load may run and
 * when the list starts over. Both load paths here take a one-permit semaphore before calling
 * GetItems, and LoadNextItems checks the _requestData flag before and after taking it. A new
 * search term, a picked sort entry or a FilterBySearchTerm call clears the continuation token,
 * empties Items, sets the flag and loads the first page again. Subclasses set the flag from each
 * page's continuation token.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Timer = Wellevia.ClientApp.Core.Utils.Timer;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public abstract class BaseLibraryViewModel : AppViewModel, IPaginableViewModel, ISortableListViewModel
    {
        /// <summary>
        /// Key in the state bundle under which subclasses store their NavLink as JSON.
        /// </summary>
        protected const string NavLinkKey = "_navLink";

        protected string _searchTerm;
        /// <summary>
        /// Sent with every page request; carries the filter, the sort field and order, and the
        /// continuation token for the next page.
        /// </summary>
        protected PageViewModel _viewOptions;
        /// <summary>
        /// True while another page may be loaded, and LoadNextItems does nothing while it is false.
        /// Prepare and StartFreshList set it, and each subclass's GetItems sets it again from the
        /// returned continuation token.
        /// </summary>
        protected bool _requestData;
        protected NavLink NavLink;

        /// <summary>
        /// When set, the subclasses' GetItems turn _requestData false after any page, so no further
        /// pages are requested.
        /// </summary>
        private bool _loadAllItems;

        private const string ErrorCTOKEN = "Continuation token shouldn't have value at this point. It should be null to get fresh data when sorting or filtering.";
        private readonly MvxObservableCollectionEx<BaseItemViewModel> _items;
        /// <summary>
        /// Keyed by sort menu entry type and read by OpenSortMenuAsync; an entry type with no key
        /// leaves the current sort field unchanged.
        /// </summary>
        private Dictionary<SortMenuItemType, string> _defaultSortFields = new Dictionary<SortMenuItemType, string>();
        /// <summary>
        /// An entry type with no key here leaves the current sort order unchanged.
        /// </summary>
        private readonly Dictionary<SortMenuItemType, SortDirectionModel> _sortDirections = new Dictionary<SortMenuItemType, SortDirectionModel>();

        private Lazy<SortMenuViewModel> _sortMenu;
        /// <summary>
        /// One permit, so only one GetItems call at a time runs through LoadNextItems or
        /// UpdateItems.
        /// </summary>
        private SemaphoreSlim _syncRoot;
        private Task _loader;
        private Lazy<Timer> _debounceTimer;

        /// <summary>
        /// Milliseconds of quiet typing before the list is reloaded for the search term.
        /// </summary>
        private const int SearchDebounceDelay = 400;

        protected BaseLibraryViewModel() : base(Mvx.IoCProvider.Resolve<IMvxNavigationService>())
        {
            _items = new MvxObservableCollectionEx<BaseItemViewModel>();
            _viewOptions = new PageViewModel();
            _syncRoot = new SemaphoreSlim(1, 1);
            // Lazy, so the abstract MenuType is read only on first use, after the subclass's
            // constructor has run.
            _sortMenu = new Lazy<SortMenuViewModel>(() => new SortMenuViewModel(MenuType));
            _debounceTimer = new Lazy<Timer>(() => new Timer());

            OpenSortMenu = new MvxAsyncCommand<object>(OpenSortMenuAsync);
            // Goes through the SearchTerm setter, so clearing the field also starts a debounced
            // reload.
            ClearSearchFieldCommand = new MvxCommand(() => SearchTerm = string.Empty);
        }

        protected abstract SortMenuType MenuType { get; }

        protected abstract Task GetItems();

        #region LIFETIME OF THIS VIEWMODEL

        public override void Dispose()
        {
            _debounceTimer?.Value.Dispose();
            _syncRoot.Dispose();

            base.Dispose();
        }

        #endregion

        #region Binding properties

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                var searchTerm = value ?? string.Empty;

                // Null becomes empty, and a change in letter case alone is ignored: going from
                // "rock" to "Rock" keeps the stored term and loads nothing. Because the field
                // starts as null, setting an empty value the first time still counts as a change
                // and reloads.
                if (string.Equals(_searchTerm, searchTerm, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _searchTerm = searchTerm;

                UpdateList();
            }
        }

        public SortMenuViewModel SortViewModel => _sortMenu?.Value;

        public MvxObservableCollectionEx<BaseItemViewModel> Items => _items;

        public PageViewModel ViewOptions
        {
            get => _viewOptions;
            set => _viewOptions = value;
        }

        public IMvxCommand<object> OpenSortMenu { get; }

        public virtual int ItemsCount => _items.Count;

        public virtual string TextHintResource => "Search";

        public IMvxCommand ClearSearchFieldCommand { get; }

        protected bool LoadAllItems
        {
            get => _loadAllItems;
            set => _loadAllItems = value;
        }

        protected Dictionary<SortMenuItemType, string> defaultSortFields
        {
            get => _defaultSortFields;
            set => _defaultSortFields = value;
        }

        protected Dictionary<SortMenuItemType, SortDirectionModel> sortDirections => _sortDirections;

        /// <summary>
        /// Nulling the token makes the next request return the first page; overrides can reset more
        /// state before a fresh load.
        /// </summary>
        protected virtual void PrepareForRequest()
        {
            if (_viewOptions != null)
            {
                _viewOptions.ContinuationToken = null;
            }
        }

        private void UpdateList()
        {
            PrepareForRequest();

            var timer = _debounceTimer.Value;
            timer.Cancel();
            // Cancel is called before Reset on the one shared timer. The callback waits
            // SearchDebounceDelay on its own token and only then empties the list and loads,
            // unless that token was cancelled in the meantime.
            timer.Reset(SearchDebounceDelay, async token =>
            {
                await Task.Delay(SearchDebounceDelay, token);
                if (!token.IsCancellationRequested)
                {
                    StartFreshList();
                    UpdateItems();
                }
            });
        }

        /// <summary>
        /// Loads the next page unless the last one was already loaded.
        /// </summary>
        public async Task LoadNextItems()
        {
            // This early check skips waiting on the semaphore when the last page is already in.
            if (!IsMoreDataAvailable())
            {
                return;
            }

            await _syncRoot.WaitAsync();
            try
            {
                // A call that waited for a load which reached the last page has nothing left to load.
                if (IsMoreDataAvailable())
                    await GetItems();
            }
            finally
            {
                _syncRoot.Release();
            }
        }

        /// <summary>
        /// Lists the first page again for the current search term.
        /// </summary>
        public async Task FilterBySearchTerm(CancellationToken ct)
        {
            // The token is cleared and the list emptied before the cancellation check, so a
            // cancelled call still leaves an empty list with _requestData set.
            PrepareForRequest();
            StartFreshList();
            if (ct.IsCancellationRequested)
            {
                return;
            }

            // Going through LoadNextItems makes this load wait for any load already running.
            await LoadNextItems();
        }

        public bool IsMoreDataAvailable()
        {
            return _requestData;
        }

        /// <summary>
        /// Opens the page of a listed artist, publisher, playlist or edition.
        /// </summary>
        protected Task NavigateToLink(NavLink link)
        {
            return _navigationService.NavigateToLink(link);
        }

        /// <summary>
        /// Empties the list so the next load starts with the first page of the current term.
        /// </summary>
        private void StartFreshList()
        {
            _items.Clear();
            _requestData = true;
            if (_viewOptions != null)
            {
                _viewOptions.Filter = _searchTerm;
            }
        }

        /// <summary>
        /// Shows the sort menu; a picked entry sorts the list by its field and direction from the
        /// first page.
        /// </summary>
        private async Task OpenSortMenuAsync(object sender)
        {
            var sortMenu = SortViewModel;
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            // Returns when ShowContextMenu gives false or no entry is selected; the sort options
            // then stay as they were.
            if (!await dialogService.ShowContextMenu(sortMenu, sender) || sortMenu.SelectedItem == null)
            {
                return;
            }

            var sortType = sortMenu.SelectedItem.Type;
            _viewOptions = _viewOptions ?? new PageViewModel();
            PrepareForRequest();
            // Sorting must start from the first page, so an override of PrepareForRequest that
            // leaves a token set makes this throw.
            if (_viewOptions.ContinuationToken != null)
            {
                throw new InvalidOperationException(ErrorCTOKEN);
            }

            if (_defaultSortFields.TryGetValue(sortType, out var sortField))
            {
                _viewOptions.SortField = sortField;
            }

            if (_sortDirections.TryGetValue(sortType, out var sortDirection))
            {
                _viewOptions.SortOrder = sortDirection;
            }

            await FilterBySearchTerm(CancellationToken.None);
        }

        /// <summary>
        /// Blocks the calling thread until the permit is free, then runs GetItems on the thread
        /// pool. The permit is released when GetItems finishes or throws, and the caller does not
        /// wait for the load.
        /// </summary>
        private void UpdateItems()
        {
            _syncRoot.Wait();
            _loader = Task.Run(async () =>
            {
                try
                {
                    await GetItems();
                }
                finally
                {
                    _syncRoot.Release();
                }
            });
        }

        #endregion
    }
}
