/*
 * Shows the signed-in user's annotations as a searchable list held by a LibraryDataAggregator,
 * which calls FetchItemsPage to get its rows. ViewAppearing first builds the author link from the
 * profile and then reloads. FetchItemsPage loads every annotation, filters by title, wraps each in
 * a row carrying that link and the open callback, and fills in missing instrument names. An
 * AnnotationsChangedMessage reloads the current page, and ViewDisappearing empties the list.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
	/// <summary>
	/// Lists the user's own annotations, one page at a time, with search and sorting.
	/// </summary>
	public class UserAnnotationsViewModel : 
		MvxViewModel, 
		ILibraryItemsViewModel<AnnotationInfoViewModel>, 
		ISortableListViewModel
	{
		/// <summary>
		/// The subscription is made in the constructor, so change messages reach
		/// HandleAnnotationsChanged whether or not the view is showing.
		/// </summary>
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
			_logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<UserAnnotationsViewModel>();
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
			_annotationsAggregator = new LibraryDataAggregator<AnnotationInfoViewModel>(FetchItemsPage);

			_annotationsRefreshToken = _messenger.Subscribe<AnnotationsChangedMessage>(HandleAnnotationsChanged);

			ViewOptions = new PageViewModel();
			_title = Localization.Default.GetText("Annotations");
		}
		public override void Prepare()
		{
			ViewOptions = new PageViewModel();
			base.Prepare();
		}

		public override void ViewAppearing()
		{
			// The listed annotations are the signed-in user's own, so the user is their author.
			var profile = _userProfileManager.Profile;
			// Built before Reload because FetchItemsPage hands this link to every row. With no
			// profile the name trims to an empty string; with FirstName "Ana" and no LastName,
			// "Ana " trims to "Ana".
			_userLink = new UserLink { Id = profile?.UserId, Name = $"{profile?.FirstName} {profile?.LastName}".Trim() };
			base.ViewAppearing();
			// Not awaited: ViewAppearing returns while the reload runs, and Reload handles its own
			// errors.
			_ = Reload();
		}

		public override void ViewDisappearing()
		{
			// Emptying the list here means the next ViewAppearing rebuilds it rather than showing
			// stale rows.
			_annotationsAggregator.Clear();
			base.ViewDisappearing();
		}

		public IRibbonViewModel RibbonModel { get; }

		private async Task<DataAggregationResult<AnnotationInfoViewModel>> FetchItemsPage(PageViewModel viewOptions, CancellationToken cancellationToken)
		{
			var items = await _annotationService.GetAnnotations();
			// If the token was cancelled while the fetch ran, this throws and the result is
			// dropped before any filtering or instrument lookups.
			cancellationToken.ThrowIfCancellationRequested();

			// The service returns all annotations at once, so the search term filters them here.
			var searchTerm = viewOptions?.Filter?.Trim();
			// Case-insensitive substring match on the trimmed term: " bach " becomes "bach" and
			// matches "Partita by Bach". A null or blank term keeps everything; an annotation with
			// no Title is dropped whenever a term is set, since null >= 0 is false.
			var result = (items ?? new System.Collections.Generic.List<AnnotationModel>())
				.Where(x => string.IsNullOrEmpty(searchTerm) || x.Title?.IndexOf(searchTerm, StringComparison.OrdinalIgnoreCase) >= 0)
				.Select(x => new AnnotationInfoViewModel(x, OpenAnnotation, _userLink))
				.ToList();
			// A part whose score named no instrument when it was annotated is named from its edition.
			foreach (var row in result.Where(x => string.IsNullOrEmpty(x.Annotation.Instrument)))
				row.Annotation.Instrument = (await _kdaStoreItemService.GetInstrumentEditionById(row.Annotation.InstrumentId, false, false))?.Instrument?.Title;

			// The lookups above ran one awaited call at a time, one per unnamed row, and changed
			// each row's annotation in place; a lookup that found nothing leaves the instrument
			// name null.
			return new DataAggregationResult<AnnotationInfoViewModel>(false, result);
		}

		/// <summary>
		/// Opens the annotated part in the score viewer, as its work's page opens it (the
		/// annotation is kept under the part's version id).
		/// </summary>
		private Task OpenAnnotation(AnnotationModel annotation)
		{
			// The enum cast maps by number, so each ResourceType value must equal the LinkType
			// value for the same kind of resource.
			return _navigationService.NavigateToLink(new NavLink(annotation.InstrumentId, (LinkType)annotation.ResourceType, annotation.Title));
		}

		public async Task LoadNextItems()
		{
			await _annotationsAggregator.LoadNextItems();
			// Refreshed after each page so the empty-list label follows the row count.
			HasAnyItems = Items.Count > 0;
		}

		private async Task Reload()
		{
			try
			{
				// Repeats the current search term so the list is rebuilt without changing what the
				// user typed.
				await _annotationsAggregator.Search(_annotationsAggregator.SearchTerm);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				// Other failures are logged and not rethrown, because callers discard this task.
				_logger.ErrorException("Loading the annotations failed", ex);
			}

			// Runs after success or a caught failure, so a failed load with no rows shows the
			// no-items label.
			HasAnyItems = Items.Count > 0;
		}

		public PageViewModel ViewOptions { get; private set; }
		
		private UserLink _userLink;
		public bool MoreItemsAvailable => _annotationsAggregator.MoreItemsAvailable;
		public MvxObservableCollection<AnnotationInfoViewModel>  Items => _annotationsAggregator.Items;
		public IMvxCommand<object> OpenSortMenu { get; }

		public IMvxCommand ClearSearchFieldCommand { get; }
		
		private string _title;
		public string Title { get => _title; set => SetProperty(ref _title, value); }

		public string SearchTerm
		{
			get => _annotationsAggregator.SearchTerm;
			// Starts the search on a thread-pool task and returns without waiting; HasAnyItems is
			// not recomputed on this path.
			set => Task.Run(async () => await _annotationsAggregator.Search(value));
		}

		private bool _hasAnyItems;
		public bool HasAnyItems
		{
			get => _hasAnyItems;
			set
			{
				if (SetProperty(ref _hasAnyItems, value))
					UpdateLabels();
			}
		}

		public string NoItemsLabel => Localization.Default.GetText("MyLibrary_Annotations_NoItemsLabel");

		private async void HandleAnnotationsChanged(AnnotationsChangedMessage obj)
		{
			// Reloads only the current page, with no cancellation; HasAnyItems is not recomputed
			// here either.
			await _annotationsAggregator.ReloadCurrentPageAsync(CancellationToken.None);
		}

		public SortMenuViewModel SortViewModel { get; }
		private async Task ExecuteOpenSortMenu(object sender)
		{
			// No sort menu is set for annotations, so there is nothing to open then.
			if (SortViewModel != null)
			{
				await _dialogService.ShowContextMenu(SortViewModel, sender);
			}
		}

		private void UpdateLabels()
		{
			RaisePropertyChanged(() => NoItemsLabel);
		}
	}
}
