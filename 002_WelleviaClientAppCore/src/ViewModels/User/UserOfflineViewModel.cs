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
using Wellevia.ClientApp.Core.Mvx.Converter;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;
using Plugin.Connectivity;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
	/// <summary>
	/// Lists the scores saved for offline use. Unlike the annotations screen, it listens for
	/// messages only while it is visible.
	/// </summary>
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
			RibbonModel.CenterLinkProvider = this;
			
			ViewOptions = new PageViewModel();

			// Pages come from the offline store of the item service, not from annotations.
			_offlineAggregator = new LibraryDataAggregator<OfflineItemViewModel>(kdaItemService.GetOfflineItemsAsync);
			SortViewModel = new SortMenuViewModel(_messenger);
		}

		public string Title
		{
			set => ViewOptions.Title = value;
		}

		public IRibbonViewModel RibbonModel { get; }

		public override void Prepare()
		{
			// Only alphabetical sorting is offered, and there is no forward link.
			ViewOptions = new PageViewModel()
			{
				BackLinkProvider = new NavLinkProvider(() => new NavLink("", _navigationService.Close, AppSettingsConverter.AppIsLandscape)),
				SearchRequested = true,
				FavouritesModeOn = false,
				SortOptionsProvider = new SortOptionsProvider(MenuModelSortValues.Alphabetical)
			};
				
			base.Prepare();
		}

		public override void ViewAppearing()
		{
			RibbonModel.ViewModelChanged(this, CancellationToken.None);
			SortViewModel.ViewModelChanged(ViewOptions.SortOptionsProvider);
			
			// Subscribed on each appearance and disposed on disappearance, so changes made while
			// hidden are picked up by the reload of the next page fetch.
			_itemsChangedSubscriptionToken = _messenger.Subscribe<OfflineItemChangedMessage>(ContextMenuActionHandler);
			_offlineChangedSubscriptionToken = _messenger.Subscribe<OfflineChangedMessage>(OfflineChangedHandler);

			base.ViewAppearing();
		}

		public override void ViewDisappearing()
		{
			Unsubscribe(ref _itemsChangedSubscriptionToken);
			Unsubscribe(ref _offlineChangedSubscriptionToken);

			_offlineAggregator.Clear();

			base.ViewDisappearing();
		}

		/// <summary>
		/// Nulls the token after disposing it, so a second call, or disappearing without having
		/// appeared, does nothing.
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
		public MvxObservableCollection<OfflineItemViewModel> Items => _offlineAggregator.LibraryItems;
		public IMvxCommand<object> OpenSortMenu { get; }
		public IMvxCommand ClearSearchFieldCommand { get; }

		public string SearchTerm
		{
			set => Task.Run(async () => await _offlineAggregator.Search(value));
		}

		public bool HasAnyItems
		{
			set => UpdateProperty(ref _hasAnyItems, value, UpdateLabels);
		}

		public string NoItemsLabel => $"{Texts.labelNoResult}s";

		public SortMenuViewModel SortViewModel { get; }
		
		async Task<DataAggregationResult<OfflineItemViewModel>> ILibraryItemsViewModel<OfflineItemViewModel>.FetchItemsPage(int page, int pageSize, string searchTerm, PageViewModel viewOptions, CancellationToken cancellationToken)
		{
			var items = await _offlineAggregator.FetchItemsPage(page, pageSize, searchTerm, viewOptions, cancellationToken);

			var filter = await OfflineItemViewModel.CreateFilter(_kdaItemService, items.Items);
			// Filtering happens after paging, so a page can come back shorter than pageSize.
			var result = items.Items.Where(filter).Select(x => new OfflineItemViewModel(x, _kdaItemService)).ToList();

			return new DataAggregationResult<OfflineItemViewModel>(true, result);
		}

		private async Task ExecuteOpenSortMenu(object sender)
		{
			await SortViewModel?.OpenSortMenuAsync(sender, ViewOptions.SortOptionsProvider, ViewOptions.SortOptions.Value);
		}

		private void UpdateLabels()
		{
			RaisePropertyChanged(() => NoItemsLabel);
		}

		/// <summary>
		/// Only update and delete actions are handled; any other action is ignored.
		/// </summary>
		private void ContextMenuActionHandler(OfflineItemChangedMessage message)
		{
			switch (message.Action)
			{
				case Options.MyLibraryUpdate:
					UpdateItem(message.Item);
					break;
				case Options.MyLibraryDelete:
					DeleteItem(message);
					break;
			}
		}

		private void OfflineChangedHandler(OfflineChangedMessage message)
		{
			// The reload is not awaited, so the handler returns at once and any failure is not
			// seen here.
			_offlineAggregator.ReloadCurrentPageAsync(CancellationToken.None);
		}
		
		private void UpdateItem(KdaStoreItem item)
		{
			// If the updated item is not on a loaded page, nothing changes.
			var oldItem = Items.FirstOrDefault(x => x.Item.Id.Equals(item.Id));
			if (oldItem != null)
				oldItem.Item = item;

		}

		private void DeleteItem(OfflineItemChangedMessage message)
		{
			// First throws when the item is not among the loaded items, for example when it is on
			// a page not yet fetched.
			Items.Remove(Items.First(x => x.Item.Id == message.Item.Id));
			// Keeps the empty-list label in step after the last visible item is removed.
			HasAnyItems = Items.Count != 0;
		}
	}
}
