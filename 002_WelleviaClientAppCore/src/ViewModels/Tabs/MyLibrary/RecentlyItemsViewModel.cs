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
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary
{
    /// <summary>
    /// Recently opened scores for the My Library tab; implements both the library items contract
    /// and the sortable list contract so the shared sort menu and list views can bind to it.
    /// </summary>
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
        /// <summary>
        /// Holds the loaded recent items; the view model exposes them through Items rather than
        /// owning the fetch logic itself.
        /// </summary>
        private readonly LibraryDataAggregator<ContentItemViewModel> _recentlyAggregator;
        private bool _hasAnyItems;
        /// <summary>
        /// Keeps the last loaded set so a search term can narrow the list without another request.
        /// </summary>
        private IList<ContentItemViewModel> _cachedItems;
        /// <summary>
        /// Tokens from the messenger must be kept referenced, or the subscription can be dropped;
        /// they are released in Unsubscribe.
        /// </summary>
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

        /// <summary>
        /// Write-only from the view; changing the term filters the list.
        /// </summary>
        public string SearchTerm
        {
            set
            {
            }
        }

        public bool MoreItemsAvailable { get; }

        /// <summary>
        /// Drives the empty-state notice, so it reflects whether any items exist at all, not only
        /// whether the current search matched.
        /// </summary>
        public bool HasAnyItems
        {
            set
            {
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Appearing and disappearing pair up, so subscriptions are taken here and released on
        /// disappearing to avoid duplicate handlers.
        /// </summary>
        public override void ViewAppearing()
        {
        }

        public override void ViewDisappearing()
        {
        }

        #endregion Public Methods

        #region Private Methods

        private void Unsubscribe()
        {
        }

        /// <summary>
        /// Reacts to upload changes published through the messenger.
        /// </summary>
        private void UploadChangeHandler(UploadsChangedMessage message)
        {
        }

        /// <summary>
        /// Recomputes HasAnyItems after the item set changes.
        /// </summary>
        private void UpdateHasAnyItems()
        {
        }

        #endregion Private Methods
    }
}
