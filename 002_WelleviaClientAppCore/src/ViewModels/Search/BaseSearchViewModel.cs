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
    /// <summary>
    /// Base for search screens: subclasses supply the loading, while this type schedules calls and
    /// tracks the layout state.
    /// </summary>
    public abstract class BaseSearchViewModel : MvxViewModel, IPaginableViewModel, IDisposable
    {
        #region Fields

        protected readonly ILibraryService _libraryService;
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IMvxLog _log;
        protected Task _loaderTask;
        protected Scheduler _launcher;
        /// <summary>
        /// Static, so a single permit is shared by every search screen instance, not one per
        /// screen.
        /// </summary>
        private static Lazy<SemaphoreSlim> _syncRoot = new Lazy<SemaphoreSlim>(() => new SemaphoreSlim(1));
        private bool _disposed;
        private LayoutSearchState _state;
        #endregion Fields

        #region Constructors

        public BaseSearchViewModel(ILibraryService libraryService, IMvxNavigationService navigationService)
        {
        }

        #endregion Constructors

        #region Properties

        public IMvxAsyncCommand SearchCommand { get; private set; }

        public LayoutSearchState State
        {
            set
            {
            }
        }

        public PageViewModel ViewOptions
        {
            set
            {
            }
        }

        public MvxObservableCollectionEx<BaseItemViewModel> Items { get; }

        #endregion Properties

        #region Non public members

        /// <summary>
        /// Loads the first page; the token is used to cancel a superseded search.
        /// </summary>
        protected abstract Task LoadItemsInternal(CancellationToken cancellationToken);

        /// <summary>
        /// Loads the page after the one identified by the continuation token.
        /// </summary>
        protected abstract Task LoadNextItemsIntenal(string continuationToken, CancellationToken cancellationToken);

        /// <summary>
        /// Identifies the current request.
        /// </summary>
        protected abstract int GetRequestToken();

        #endregion Non public members

        #region Public Methods

        public void Dispose()
        {
        }

        /// <summary>
        /// The flag lets the state show recent searches instead of an empty result.
        /// </summary>
        public void RefreshSearchState(bool hasRecentSearches = false)
        {
        }

        protected internal virtual void ResetResults()
        {
        }

        /// <summary>
        /// Searches go through the scheduler rather than running directly from each input.
        /// </summary>
        protected void ScheduleSearchCall()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion Public Methods
    }
}
