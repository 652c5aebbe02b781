/*
 * Serves as the base for search screens that load results from a library service into the
 * observable Items list, one page at a time. A search runs at once through SearchCommand, or is
 * handed to the Scheduler by ScheduleSearchCall, which also makes runs wait on a semaphore shared
 * by every instance. Each search first resets the paging state and the items, then derived classes
 * load the first page through LoadItemsInternal. Later pages come from LoadNextItemsIntenal while
 * ViewOptions holds a non-empty continuation token, and RefreshSearchState turns the item count
 * into a layout state.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public abstract class BaseSearchViewModel : MvxViewModel, IPaginableViewModel, IDisposable
    {
        #region Fields

        protected readonly ILibraryService _libraryService;
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IMvxLog _log;
        protected Task _loaderTask;
        protected Scheduler _launcher;
        /// <summary>
        /// Static, so one semaphore with a single slot is shared by all instances of every derived
        /// class; Lazy creates it on first use.
        /// </summary>
        private static Lazy<SemaphoreSlim> _syncRoot = new Lazy<SemaphoreSlim>(() => new SemaphoreSlim(1));
        private bool _disposed;
        private LayoutSearchState _state;
        #endregion Fields

        #region Constructors

        public BaseSearchViewModel(ILibraryService libraryService, IMvxNavigationService navigationService)
        {
            _libraryService = libraryService;
            _navigationService = navigationService;
            // _log stays null when there is no IoC provider or no log provider is registered,
            // which is why it is used as _log?. further down.
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out IMvxLogProvider logProvider))
                _log = logProvider.GetLogFor(GetType());
            _launcher = new Scheduler();
            ViewOptions = new PageViewModel();
            Items = new MvxObservableCollectionEx<BaseItemViewModel>();
            // Runs with CancellationToken.None and without the shared semaphore, so a search
            // started from this command cannot be cancelled and does not wait for other searches.
            SearchCommand = new MvxAsyncCommand(() => FilterBySearchTerm(CancellationToken.None));
        }

        #endregion Constructors

        #region Properties

        public IMvxAsyncCommand SearchCommand { get; private set; }

        public LayoutSearchState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        private PageViewModel _viewOptions;

        public PageViewModel ViewOptions
        {
            get => _viewOptions;
            set => SetProperty(ref _viewOptions, value);
        }

        public MvxObservableCollectionEx<BaseItemViewModel> Items { get; }

        #endregion Properties

        #region Non public members

        protected abstract Task LoadItemsInternal(CancellationToken cancellationToken);

        protected abstract Task LoadNextItemsIntenal(string continuationToken, CancellationToken cancellationToken);

        /// <summary>
        /// The value is passed to the Scheduler as the first argument of each scheduled call.
        /// </summary>
        protected abstract int GetRequestToken();

        #endregion Non public members

        #region Public Methods

        /// <summary>
        /// Starts a new search: earlier results go, then the first page loads.
        /// </summary>
        public async Task FilterBySearchTerm(CancellationToken ct)
        {
            // The reset comes first so the first page lands in an empty list and no continuation
            // token is left over from the previous search.
            ResetResults();
            await LoadItemsInternal(ct);
        }

        public async Task LoadNextItems()
        {
            // A null ViewOptions or an empty or null token means there are no more pages, so
            // nothing is requested.
            if (!IsMoreDataAvailable())
                return;

            await LoadNextItemsIntenal(ViewOptions.ContinuationToken, CancellationToken.None);
        }

        public bool IsMoreDataAvailable()
        {
            return !string.IsNullOrEmpty(ViewOptions?.ContinuationToken);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void RefreshSearchState(bool hasRecentSearches = false)
        {
            // Results wins whenever there are items; for example, with Count 0 and
            // hasRecentSearches true the state becomes Recent.
            if (Items.Count > 0)
                State = LayoutSearchState.Results;
            else if (hasRecentSearches)
                State = LayoutSearchState.Recent;
            else
                State = LayoutSearchState.NoResults;
        }

        protected internal virtual void ResetResults()
        {
            if (ViewOptions != null)
                ViewOptions = new PageViewModel { PageSize = ViewOptions.PageSize, Filter = ViewOptions.Filter };
            Items.Clear();
        }

        protected void ScheduleSearchCall()
        {
            _launcher.Schedule(GetRequestToken(), 300, async ct =>
            {
                // One search runs at a time over all search screens.
                await _syncRoot.Value.WaitAsync(ct);
                // If WaitAsync is cancelled it throws before this try, so Release is never called
                // for a slot that was never taken.
                try
                {
                    // The running search is kept in the protected field, where derived classes can
                    // reach it.
                    _loaderTask = FilterBySearchTerm(ct);
                    await _loaderTask;
                }
                catch (Exception ex) when (ex is OperationCanceledException || ex is PlatformInvokeException)
                {
                    // Only cancellation and PlatformInvokeException are logged as warnings here;
                    // any other exception leaves the callback and goes to the Scheduler.
                    _log?.Warn($"search failed: {ex.Message}");
                }
                finally
                {
                    _syncRoot.Value.Release();
                }
            });
        }

        /// <summary>
        /// A second call returns early. Only the scheduler is disposed, and the static semaphore is
        /// left alone because other instances share it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
                _launcher?.Dispose();
            _disposed = true;
        }

        #endregion Public Methods
    }
}
