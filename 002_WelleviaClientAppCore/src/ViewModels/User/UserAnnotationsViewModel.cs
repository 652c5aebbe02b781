using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
	/// <summary>
	/// Lists the user's own annotations, one page at a time, with search and sorting. The ribbon's
	/// center link points at this view model.
	/// </summary>
	public class UserAnnotationsViewModel : 
		MvxViewModel, 
		ILibraryItemsViewModel<AnnotationInfoViewModel>, 
		ISortableListViewModel
	{
		private MvxSubscriptionToken _annotationsRefreshToken;

		private readonly IMvxLog _logger;
		private readonly IMvxNavigationService _navigationService;
		private readonly IEditionService _editionService;
		private readonly IAnnotationService _annotationService;
		private readonly IKdaStoreItemService _kdaStoreItemService;
		private readonly IDialogService _dialogService;
		private readonly IUploadService _uploadService;
		private readonly IUISettingsAccessorService _uiSettingsAccessorService;
		private readonly IUserProfileManager _userProfileManager;
		private readonly IMvxMessenger _messenger;

		private readonly LibraryDataAggregator<AnnotationInfoViewModel> _annotationsAggregator;

		public UserAnnotationsViewModel(
			IMvxNavigationService navigationService,
			IEditionService editionService,
			IDialogService dialogService,
			IKdaStoreItemService kdaStoreItemService,
			IAnnotationService annotationService,
			IUploadService uploadService,
			IUISettingsAccessorService uiSettingsAccessorService,
			IUserProfileManager userProfileManager,
			IMvxMessenger messenger,
			IRibbonViewModel ribbonViewModel)
		{
			_logger = MvxLog.Instance;
			_navigationService = navigationService;
			_editionService = editionService;
			_dialogService = dialogService;
			_kdaStoreItemService = kdaStoreItemService;
			_annotationService = annotationService;
			_uploadService = uploadService;
			_uiSettingsAccessorService = uiSettingsAccessorService;
			_userProfileManager = userProfileManager;
			_messenger = messenger;

			OpenSortMenu = new MvxAsyncCommand<object>(async (args) => await ExecuteOpenSortMenu(args));
			ClearSearchFieldCommand = new MvxCommand(() => SearchTerm = string.Empty);

			RibbonModel = ribbonViewModel;
			RibbonModel.CenterLinkProvider = this;
			_annotationsAggregator = new LibraryDataAggregator<AnnotationInfoViewModel>(annotationService.GetAllAsync);

			ViewOptions = new PageViewModel();

			SortViewModel = new SortMenuViewModel(_messenger);

			// Subscribed once for the whole life of the view model and never disposed here, so
			// reloads also run while the view is hidden.
			_annotationsRefreshToken = _messenger.Subscribe<AnnotationsChangedMessage>(HandleAnnotationsChanged);
		}
		public override void Prepare()
		{
			// Replaces the instance made in the constructor, so bindings made to ViewOptions
			// before Prepare see the old object.
			ViewOptions = new PageViewModel()
			{
				BackLinkProvider = new NavLinkProvider(() => new NavLink("", _navigationService.Close, _uiSettingsAccessorService.AppIsLandscape)),
				ForwardLinkProvider = (parent, token) => UserNavigationViewModel.ProvideUserLink(_userProfileManager, _dialogService, _navigationService, parent, token),
				SearchRequested = true,
				FavouritesModeOn = false,
				SortOptionsProvider = new SortOptionsProvider(MenuModelSortValues.Creation | MenuModelSortValues.Published | MenuModelSortValues.Alphabetical)
			};
			base.Prepare();
		}

		public override void ViewAppearing()
		{
			// In landscape only the annotations link is active; in portrait the profile link is
			// added as well.
			_userLink = _uiSettingsAccessorService.IsLandscape ? UserLink.Annotations : UserLink.Annotations | UserLink.Profile;
			RibbonModel.ViewModelChanged(this, CancellationToken.None);
			SortViewModel.ViewModelChanged(ViewOptions.SortOptionsProvider);
			base.ViewAppearing();
		}

		public override void ViewDisappearing()
		{
			// Dropping the loaded items means every appearance starts again from an empty list.
			_annotationsAggregator.Clear();
			base.ViewDisappearing();
		}

		public IRibbonViewModel RibbonModel { get; }

		/// <summary>
		/// Items the filter rejects are dropped after paging, so a page can hold fewer than
		/// pageSize items. An empty result still reports success.
		/// </summary>
		async Task<DataAggregationResult<AnnotationInfoViewModel>> ILibraryItemsViewModel<AnnotationInfoViewModel>.FetchItemsPage(int page, int pageSize, string searchTerm, PageViewModel viewOptions, CancellationToken cancellationToken)
		{
			var items = await _annotationsAggregator.FetchItemsPage(page, pageSize, searchTerm, viewOptions, cancellationToken);

			// The filter is built once from the whole page, so the services are asked once per
			// page rather than once per item.
			var filter = await AnnotationInfoViewModel.CreateFilter(_uploadService, _kdaStoreItemService, items.Items);
			var result = items.Items
				.Where(filter)
				.Select(x => new AnnotationInfoViewModel(_navigationService, _editionService, _kdaStoreItemService, _uploadService, _annotationsAggregator, _userProfileManager, _dialogService, x))
				.ToList();

			return new DataAggregationResult<AnnotationInfoViewModel>(true, result);
		}

		public PageViewModel ViewOptions { get; private set; }
		
		private UserLink _userLink;
		public bool MoreItemsAvailable => _annotationsAggregator.MoreItemsAvailable;
		public MvxObservableCollection<AnnotationInfoViewModel>  Items => _annotationsAggregator.LibraryItems;
		public IMvxCommand<object> OpenSortMenu { get; }

		public IMvxCommand ClearSearchFieldCommand { get; }
		
		public string Title { set => ViewOptions.Title = value; }

		public string SearchTerm
		{
			// Fire-and-forget: the setter returns before the search finishes, and any exception
			// stays in the discarded task.
			set => Task.Run(async () => await _annotationsAggregator.Search(value));
		}

		private bool _hasAnyItems;
		public bool HasAnyItems
		{
			// UpdateLabels runs as the change callback so that bindings to NoItemsLabel get
			// refreshed.
			set => UpdateProperty(ref _hasAnyItems, value, UpdateLabels);
		}

		public string NoItemsLabel => $"{Texts.labelNoResult}s";

		/// <summary>
		/// async void because the messenger needs a void handler; an exception thrown here is not
		/// returned to the sender.
		/// </summary>
		private async void HandleAnnotationsChanged(AnnotationsChangedMessage obj)
		{
			await _annotationsAggregator.ReloadCurrentPageAsync(CancellationToken.None);
		}

		public SortMenuViewModel SortViewModel { get; }
		private async Task ExecuteOpenSortMenu(object sender)
		{
			// ViewOptions.SortOptions.Value is read before the null check on SortViewModel
			// applies, so an empty SortOptions throws first.
			await SortViewModel?.OpenSortMenuAsync(sender, ViewOptions.SortOptionsProvider, ViewOptions.SortOptions.Value);
		}

		private void UpdateLabels()
		{
			RaisePropertyChanged(() => NoItemsLabel);
		}
	}
}
