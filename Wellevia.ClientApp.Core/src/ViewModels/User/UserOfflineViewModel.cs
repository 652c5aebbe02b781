/*
 * Lists the store items kept for offline use, with search and sort, through a
 * LibraryDataAggregator that calls FetchItemsPage for its rows. FetchItemsPage loads every store
 * item, keeps those offline-available or downloaded, filters by title and orders by the chosen
 * sort entry; picking an entry reloads. While the view is showing, two subscriptions receive each
 * OfflineChangedMessage: one edits or removes the matching row in place, the other reloads the
 * current page. Both are dropped and the list is cleared when the view disappears.
 */
using System;
using System.Collections.Generic;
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
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;
using Plugin.Connectivity;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
	public class UserOfflineViewModel : 
		MvxViewModel, 
		ILibraryItemsViewModel<OfflineItemViewModel>,
		ISortableListViewModel
	{
		private readonly IMvxNavigationService _navigationService;
		private readonly IKdaStoreItemService _kdaItemService;
		private readonly IMvxMessenger _messenger;
		private readonly IUploadService _uploadService;
		private readonly IDialogService _dialogService;
		private readonly LibraryDataAggregator<OfflineItemViewModel> _offlineAggregator;
		private MvxSubscriptionToken _itemsChangedSubscriptionToken;
		private MvxSubscriptionToken _offlineChangedSubscriptionToken;

		private string _title;
		private bool _hasAnyItems;
	
		public UserOfflineViewModel(
			IMvxNavigationService navigationService, 
			IKdaStoreItemService kdaItemService,
			IMvxMessenger messenger,
			IUploadService uploadService,
			IDialogService dialogService,
			IRibbonViewModel ribbonModel)
		{
			_navigationService = navigationService;
			_kdaItemService = kdaItemService;
			_messenger = messenger;
			_uploadService = uploadService;
			_dialogService = dialogService;

			OpenSortMenu = new MvxAsyncCommand<object>(async (args) => await ExecuteOpenSortMenu(args));
			ClearSearchFieldCommand = new MvxCommand(() => SearchTerm = string.Empty);
			
			RibbonModel = ribbonModel;
			
			ViewOptions = new PageViewModel();

			_offlineAggregator = new LibraryDataAggregator<OfflineItemViewModel>(FetchItemsPage);
			// The items sort as music does; a sort entry chosen lists them anew, so sorted.
			SortViewModel = new SortMenuViewModel(SortMenuType.Music);
			SortViewModel.PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(SortMenuViewModel.SelectedItem)) _ = Reload(); };
			_title = Localization.Default.GetText("StoredOffline");
		}

		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public IRibbonViewModel RibbonModel { get; }

		public override void Prepare()
		{
			ViewOptions = new PageViewModel();
				
			base.Prepare();
		}

		public override void ViewAppearing()
		{
			// Subscribed here and disposed in ViewDisappearing, so offline changes are handled
			// only while the view is showing; both handlers take the same message type.
			_itemsChangedSubscriptionToken = _messenger.Subscribe<OfflineChangedMessage>(ContextMenuActionHandler);
			_offlineChangedSubscriptionToken = _messenger.Subscribe<OfflineChangedMessage>(OfflineChangedHandler);

			base.ViewAppearing();
			_ = Reload();
		}

		public override void ViewDisappearing()
		{
			Unsubscribe(ref _itemsChangedSubscriptionToken);
			Unsubscribe(ref _offlineChangedSubscriptionToken);

			_offlineAggregator.Clear();

			base.ViewDisappearing();
		}

		/// <summary>
		/// Takes the field by ref so it is nulled after disposal; a second call, or one on a token
		/// never set, does nothing.
		/// </summary>
		private void Unsubscribe(ref MvxSubscriptionToken subscriptionToken)
		{
			if (subscriptionToken != null)
			{
				subscriptionToken.Dispose();
				subscriptionToken = null;
			}
		}

		public PageViewModel ViewOptions { get; private set; }
		public bool MoreItemsAvailable => _offlineAggregator.MoreItemsAvailable;
		public MvxObservableCollection<OfflineItemViewModel> Items => _offlineAggregator.Items;
		public IMvxCommand<object> OpenSortMenu { get; }
		public IMvxCommand ClearSearchFieldCommand { get; }

		public string SearchTerm
		{
			get => _offlineAggregator.SearchTerm;
			// Starts the search on a thread-pool task and returns without waiting.
			set => Task.Run(async () => await _offlineAggregator.Search(value));
		}

		public bool HasAnyItems
		{
			get => _hasAnyItems;
			set
			{
				if (SetProperty(ref _hasAnyItems, value))
					UpdateLabels();
			}
		}

		public string NoItemsLabel => Localization.Default.GetText("MyLibrary_Offline_NoItemsLabel");

		public SortMenuViewModel SortViewModel { get; }
		
		/// <summary>
		/// The store holds every item at once; the ones kept for offline use that match the search
		/// term are listed.
		/// </summary>
		private async Task<DataAggregationResult<OfflineItemViewModel>> FetchItemsPage(PageViewModel viewOptions, CancellationToken cancellationToken)
		{
			var items = await _kdaItemService.GetItemsAsync();
			// If the token was cancelled during the fetch, this throws before any filtering or
			// sorting.
			cancellationToken.ThrowIfCancellationRequested();

			var searchTerm = viewOptions?.Filter?.Trim();
			var sort = SortViewModel.SelectedItem?.Type;
			// With RecentFirst the descending key is QueuedAt, so an item queued later lists
			// first, items with no QueuedAt sort last, and ties fall to title; with any other
			// entry every key is null, so ThenBy alone decides.
			var result = (items ?? Enumerable.Empty<KdaStoreItem>())
				.Where(x => x.IsOfflineAvailable || x.IsDownloaded)
				.Where(x => string.IsNullOrEmpty(searchTerm) || x.Title?.IndexOf(searchTerm, StringComparison.OrdinalIgnoreCase) >= 0)
				// The chosen sort: the latest stored first, else by artist or (as before any choice) by title.
				.OrderByDescending(x => sort == SortMenuItemType.RecentFirst ? x.QueuedAt : null)
				.ThenBy(x => sort == SortMenuItemType.ArtistAscending ? x.Artist : x.Title)
				.Select(x => new OfflineItemViewModel(_uploadService, x, OpenItem))
				.ToList();

			return new DataAggregationResult<OfflineItemViewModel>(false, result);
		}

		private async Task OpenItem(NavLink link)
		{
			// Navigates straight to the score viewer with the item's link as its parameter.
			await _navigationService.Navigate<FormsScoreViewerViewModel, NavLink>(link);
		}

		public async Task LoadNextItems()
		{
			await _offlineAggregator.LoadNextItems();
			HasAnyItems = Items.Count > 0;
		}

		private async Task Reload()
		{
			try
			{
				await _offlineAggregator.Search(_offlineAggregator.SearchTerm);
			}
			catch (OperationCanceledException)
			{
			}

			// Only cancellation is caught above; any other failure faults the discarded task and
			// skips this update.
			HasAnyItems = Items.Count > 0;
		}

		private async Task ExecuteOpenSortMenu(object sender)
		{
			if (SortViewModel != null)
			{
				await _dialogService.ShowContextMenu(SortViewModel, sender);
			}
		}

		private void UpdateLabels()
		{
			RaisePropertyChanged(() => NoItemsLabel);
		}

		private void ContextMenuActionHandler(OfflineChangedMessage message)
		{
			switch (message.MessageType)
			{
				// A cached item changes its row only if one is already listed; unknown ids are
				// ignored.
				case MessageType.ItemCached:
					UpdateItem(message.Item);
					break;
				// The Any check guarantees that DeleteItem's First finds the row; a status change
				// for an item still offline-available, or not listed, falls through to an in-place
				// update.
				case MessageType.ItemStatusChanged when !message.Item.IsOfflineAvailable && Items.Any(x => x.Item.Id == message.Item.Id):
					DeleteItem(message);
					break;
				case MessageType.ItemStatusChanged:
					UpdateItem(message.Item);
					break;
			}
		}

		private void OfflineChangedHandler(OfflineChangedMessage message)
		{
			// Not awaited; the continuation sets HasAnyItems once the reload ends, whether it
			// succeeded or not.
			_offlineAggregator.ReloadCurrentPageAsync(CancellationToken.None).ContinueWith(_ => HasAnyItems = Items.Count > 0);
		}
		
		private void UpdateItem(KdaStoreItem item)
		{
			// Rows match by store item id; replacing Item swaps the row's data without rebuilding
			// the list.
			var oldItem = Items.FirstOrDefault(x => x.Item.Id.Equals(item.Id));
			if (oldItem != null)
				oldItem.Item = item;

		}

		private void DeleteItem(OfflineChangedMessage message)
		{
			Items.Remove(Items.First(x => x.Item.Id == message.Item.Id));
			// Recomputed after removal, so removing the last row shows the no-items label.
			HasAnyItems = Items.Count != 0;
		}
	}
}
