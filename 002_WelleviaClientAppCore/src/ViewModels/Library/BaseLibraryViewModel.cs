using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Utils.Extensions;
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
    /// <summary>
    /// Base for the library list screens: holds the search term, paging options, sort settings and
    /// item list, and runs at most one load at a time.
    /// </summary>
    public abstract class BaseLibraryViewModel : AppViewModel, IPaginableViewModel, ISortableListViewModel
    {
        protected const string NavLinkKey = "_navLink";

        protected string _searchTerm;
        protected PageViewModel _viewOptions;
        protected bool _requestData;
        protected NavLink NavLink;

        private bool _loadAllItems;

        /// <summary>
        /// Paging must restart from the first page when the sort or filter changes, so a leftover
        /// continuation token is treated as an error.
        /// </summary>
        private const string ErrorCTOKEN = "Continuation token shouldn't have value at this point. It should be null to get fresh data when sorting or filtering.";
        private readonly MvxObservableCollectionEx<BaseItemViewModel> _items;
        private Dictionary<SortMenuItemType, string> _defaultSortFields = new Dictionary<SortMenuItemType, string>();
        private readonly Dictionary<SortMenuItemType, SortDirectionModel> _sortDirections = new Dictionary<SortMenuItemType, SortDirectionModel>();

        private Lazy<SortMenuViewModel> _sortMenu;
        private SemaphoreSlim _syncRoot;
        private Task _loader;
        private Lazy<Timer> _debounceTimer;

        protected abstract SortMenuType MenuType { get; }

        protected abstract Task GetItems();

        #region LIFETIME OF THIS VIEWMODEL

        public override void Dispose()
        {
            // Checking _debounceTimer for null does not stop Value from creating the timer, so a
            // timer that was never used gets built here just to be disposed.
            _debounceTimer?.Value.Dispose();
            _syncRoot.Dispose();

            base.Dispose();
        }

        #endregion

        #region Binding properties

        public string SearchTerm
        {
            set
            {
                // Null is turned into an empty string, so clearing the field and setting null
                // count as the same term.
                var searchTerm = value ?? string.Empty;

                // Terms that differ only in letter case do not trigger a reload.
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
            set => _viewOptions = value;
        }

        public IMvxCommand<object> OpenSortMenu { get; }

        public virtual int ItemsCount => _items.Count;

        public virtual string TextHintResource => "search";

        public IMvxCommand ClearSearchFieldCommand { get; }

        protected bool LoadAllItems
        {
            set => _loadAllItems = value;
        }

        protected Dictionary<SortMenuItemType, string> defaultSortFields
        {
            set => _defaultSortFields = value;
        }

        protected Dictionary<SortMenuItemType, SortDirectionModel> sortDirections => _sortDirections;

        /// <summary>
        /// Clearing the continuation token makes the next request start from the first page instead
        /// of going on from the last one.
        /// </summary>
        protected virtual void PrepareForRequest()
        {
            if (_viewOptions != null)
            {
                _viewOptions.ContinuationToken = null;
            }
        }

        /// <summary>
        /// Each change restarts the debounce timer, so one reload runs shortly after typing stops
        /// rather than one per keystroke.
        /// </summary>
        private void UpdateList()
        {
            PrepareForRequest();

            _debounceTimer.Value.Restart();
        }

        private void UpdateItems()
        {
            // Waits on the calling thread until the previous load has released the semaphore, so
            // two GetItems calls never overlap.
            _syncRoot.Wait();
            _loader = Task.Run(async () =>
            {
                try
                {
                    await GetItems();
                }
                finally
                {
                    // Released in finally, so a failing GetItems does not leave later loads
                    // blocked.
                    _syncRoot.Release();
                }
            });
        }

        #endregion
    }
}
