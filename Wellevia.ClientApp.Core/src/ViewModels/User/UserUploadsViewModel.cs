/*
 * Lists the user's uploaded files as a paged, searchable and sortable collection. A
 * LibraryDataAggregator owns the items and calls GetData for each page, passing the search term
 * and continuation token, and the view model copies its own sort settings into each request. While
 * the view is visible, messenger subscriptions keep the loaded items in step with upload create,
 * update and delete messages and with offline availability changes. A file uploaded through
 * UploadFileCommand is inserted at the top once the server has created it. Most changes end by
 * setting HasAnyItems, which also rewrites the title with the loaded count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
	public partial class UserUploadsViewModel : MvxViewModel, ILibraryItemsViewModel<UploadsInfoViewModel>, ISortableListViewModel
	{
		private readonly LibraryDataAggregator<UploadsInfoViewModel> _dataAggregator;

		private readonly IMvxMessenger _messenger;
		private readonly IDialogService _dialogService;
		private MvxSubscriptionToken _uploadsChangeSubscription;
		private MvxSubscriptionToken _offlineChangeSubscription;

		private readonly IUploadService _uploadService;
		private readonly IPlatformInvoke<IUploadApi> _uploadPlatform;

		private string _title;
		private bool _hasAnyItems;

		public UserUploadsViewModel(IMvxMessenger messenger, IPlatformInvoke<IUploadApi> uploadPlatform, IUploadService uploadService, IRibbonViewModel ribbonModel, IDialogService dialogService)
		{
			RibbonModel = ribbonModel;
			SortViewModel = new SortMenuViewModel(SortMenuType.Uploads);

			Title = Localization.Default.GetText("UploadsTitle");
			ViewOptions = new PageViewModel();

			// GetData is the aggregator's page source. Every search, reload and next-page load
			// goes through it.
			_dataAggregator = new LibraryDataAggregator<UploadsInfoViewModel>(GetData);

			_messenger = messenger;
			_uploadPlatform = uploadPlatform;
			_uploadService = uploadService;
			_dialogService = dialogService;

			OpenSortMenu = new MvxCommand<object>(OpenSortViewModel);
			// Each change of the selected sort entry reloads the list from the first page.
			SortViewModel.PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(SortMenuViewModel.SelectedItem)) SortUploads(); };
			ClearSearchFieldCommand = new MvxCommand(ClearSearchField);
			// Picks a file and uploads it; the list shows it once the server has created it.
			UploadFileCommand = new MvxAsyncCommand(() => _uploadService.UploadPieceOfMusic(OnApiFileCreated, OnFileUploadQueued));
		}

		#region ViewLifeCycle

		public override void ViewAppearing()
		{
			// Subscriptions live only while the view is visible and are released in
			// ViewDisappearing. Each time the view appears, the list is reloaded.
			_uploadsChangeSubscription = _messenger.Subscribe<UploadsChangedMessage>(
				msg => HandleUploadsChange(msg));

			_offlineChangeSubscription = _messenger.Subscribe<OfflineChangedMessage>(
				msg => HandleOfflineChange(msg));

			_ = Reload();
		}

		public override void ViewDisappearing()
		{
			_messenger.Unsubscribe<UploadsChangedMessage>(_uploadsChangeSubscription);
			_messenger.Unsubscribe<OfflineChangedMessage>(_offlineChangeSubscription);
		}

		#endregion

		#region Model

		/// <summary>
		/// Paging fetch: the options carry the search term and the continuation token of the
		/// page loaded before.
		/// </summary>
		private async Task<DataAggregationResult<UploadsInfoViewModel>> GetData(PageViewModel viewOptions, CancellationToken cancellationToken = default)
		{
			try
			{
				_dataAggregator.ViewOptions = null;
				// The sort comes from this view model's ViewOptions, which SortUploads sets, so
				// every page of a search uses the same order.
				viewOptions.SortField = ViewOptions.SortField;
				viewOptions.SortOrder = ViewOptions.SortOrder;
				var searchResult = await _uploadPlatform.Invoke2(api => api.GetUserUploadsPaged(viewOptions, cancellationToken), false);

				// A page that arrives after its request was cancelled is dropped rather than
				// merged.
				cancellationToken.ThrowIfCancellationRequested();
				// An upload already listed (inserted by OnApiFileCreated while this page loaded)
				// is not listed twice.
				var uploadsData = (searchResult?.Items ?? new List<UserFileRefModel>())
					.Where(x => Items.All(listed => listed.Id != x.Id))
					.Select((x) => new UploadsInfoViewModel(x, OpenUpload))
					.ToList();

				// HasMore stays true while a page returns anything and names a next page.
				var dataAggregationResult = new DataAggregationResult<UploadsInfoViewModel>
				{
					Items = uploadsData,
					HasMore = uploadsData.Count > 0 && !string.IsNullOrEmpty(searchResult?.ContinuationToken),
					ViewOptions = new PageViewModel
					{
						PageSize = viewOptions.PageSize,
						Filter = viewOptions.Filter,
						SortField = viewOptions.SortField,
						SortOrder = viewOptions.SortOrder,
						ContinuationToken = searchResult?.ContinuationToken
					}
				};

				return dataAggregationResult;
			}
			catch (Exception)
			{
				_dataAggregator.ViewOptions = null;
				throw;
			}
		}

		#endregion

		#region Methods

		private void HandleOfflineChange(OfflineChangedMessage message)
		{
			// Matches by UserFileRefId. A message about an upload that is not loaded changes
			// nothing.
			var id = message.Item?.UserFileRefId;
			var item = Items.FirstOrDefault(x => x.Id == id);
			if (item != null)
			{
				item.IsAvailable = message.Item.IsOfflineAvailable;
			}
		}

		private async Task OpenUpload(UserFileRefModel file)
		{
			try
			{
				// Navigation uses the file's UserFileId. Only PlatformInvokeException is handled
				// here; other exceptions reach the caller.
				await _uploadService.NavigateToUpload(file.UserFileId);
			}
			catch (PlatformInvokeException ex)
			{
				// An upload gone or refused since the list was read tells why it can't open, as its link does.
				if (!await ex.ShowDialogAsync(_dialogService, AppResource.SharedUpload_OpenErrorGenericMessage))
					await _dialogService.ShowError(AppResource.SharedUpload_OpenErrorGenericMessage);
			}
		}

		private async Task Reload()
		{
			try
			{
				// Searches again with the current term, which restarts paging.
				await _dataAggregator.Search(_dataAggregator.SearchTerm);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				await _dialogService.ShowError(ex.Message);
			}

			// A cancelled search shows no error and other failures show their message. In every
			// case HasAnyItems is recomputed from whatever is loaded.
			HasAnyItems = Items.Count > 0;
		}

		public async Task LoadNextItems()
		{
			// Unlike Reload, failures here propagate to the caller.
			await _dataAggregator.LoadNextItems();
			HasAnyItems = Items.Count > 0;
		}

		/// <summary>
		/// Shows the sort menu; a picked entry sorts the uploads (SortUploads).
		/// </summary>
		private async void OpenSortViewModel(object sender)
		{
			await _dialogService.ShowContextMenu(SortViewModel, sender);
		}

		/// <summary>
		/// The sort entry chosen (in the sort menu or the view's alert) lists the uploads anew from
		/// the first page, the server sorting them by its field; recent first is the server's own order.
		/// </summary>
		private async void SortUploads()
		{
			var type = SortViewModel.SelectedItem?.Type;
			// ArtistAscending maps to "Artist" and TitleAscending to "Title". Any other entry, or
			// no selection, gives null, which leaves the order to the server.
			ViewOptions.SortField = type == SortMenuItemType.ArtistAscending ? "Artist" : type == SortMenuItemType.TitleAscending ? "Title" : null;
			await Reload();
		}

		private async void HandleUploadsChange(UploadsChangedMessage msg)
		{
			switch (msg.UpdateType)
			{
				case CRUDType.Create:
					// The upload's info is read from the service and inserted at the top of the
					// list.
					OnApiFileCreated(await _uploadService.GetUploadInfo(msg.ResourceRef));
					break;
				case CRUDType.Update:
					// The changed upload is read again and swapped into the loaded item.
					var editItem = Items.FirstOrDefault(i => i.Id == msg.ResourceRef);
					if (editItem != null)
					{
						editItem.UpdateItem(await _uploadService.GetUploadInfo(msg.ResourceRef));
					}
					break;
				case CRUDType.Delete:
					// Deleting an upload that is not loaded leaves the list unchanged.
					var deleteItem = Items.FirstOrDefault(i => i.Id == msg.ResourceRef);
					if (deleteItem != null)
					{
						Items.Remove(deleteItem);
					}
					break;
			}

			// Also runs for update types that no case handles.
			HasAnyItems = Items.Count > 0;
		}

		private void OnApiFileCreated(UserFileRefModel fileModel)
		{
			if (Items.Count == 0)
			{
				Title = Localization.Default.GetText("UploadsTitle");

				Title += $" ({Items.Count + 1})";
			}
			else
			{
				Title = Localization.Default.GetText("UploadsTitle") + $" ({Items.Count + 1})";
			}

			// A page loaded meanwhile may list the upload already; HasAnyItems then sets the
			// title's count right.
			if (Items.All(listed => listed.Id != fileModel.Id))
			{
				// Index 0 puts the newest upload first, ahead of the pages already loaded.
				Items.Insert(0, new UploadsInfoViewModel(fileModel, OpenUpload));
			}
			HasAnyItems = Items.Count > 0;
		}

		private void OnFileUploadQueued(string userFileId)
		{
			if (Title == Localization.Default.GetText("UploadsTitle"))
			{
				Title = Localization.Default.GetText("UploadsTitle");
				var userFileRef = Items.FirstOrDefault(userFileTemp => userFileTemp.Id == userFileId);
				if (userFileRef != null)
				{
					Title += $" ({Items.Count})";
				}
			}
			else
			{
				Title = Localization.Default.GetText("UploadsTitle") + $" ({Items.Count + 1})";
			}
		}

		private void ClearSearchField()
		{
			SearchTerm = string.Empty;
		}

		#endregion

		#region Commands

		public IMvxAsyncCommand UploadFileCommand { get; }

		#endregion

		#region Properties

		public SortMenuViewModel SortViewModel { get; }

		public IRibbonViewModel RibbonModel { get; }

		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public PageViewModel ViewOptions { get; }

		/// <summary>
		/// Holds only the pages loaded so far, so counts taken from it are loaded counts, not
		/// server totals.
		/// </summary>
		public MvxObservableCollection<UploadsInfoViewModel> Items => _dataAggregator.Items;

		public IMvxCommand<object> OpenSortMenu { get; }
		public IMvxCommand ClearSearchFieldCommand { get; }
		/// <summary>
		/// With a search term set, the empty-list text differs from the text shown when the user
		/// has no uploads at all.
		/// </summary>
		public string NoItemsLabel => !string.IsNullOrEmpty(_dataAggregator.SearchTerm)
			? Localization.Default.GetText("UploadsTitle") + "."
			: Localization.Default.GetText("UploadsTitle2");

		public string SearchTerm
		{
			get => _dataAggregator.SearchTerm;
			set
			{
				try
				{
					_dataAggregator.Search(value);
				}
				catch (OperationCanceledException)
				{
				}
				catch (Exception ex)
				{
					_dialogService.ShowError(ex.Message);
				}
			}
		}

		/// <summary>
		/// Comes from the aggregator, which takes it from the HasMore of the last page.
		/// </summary>
		public bool MoreItemsAvailable => _dataAggregator.MoreItemsAvailable;

		public bool HasAnyItems
		{
			get => _hasAnyItems;
			set
			{
				SetProperty(ref _hasAnyItems, value);
				// NoItemsLabel is raised here so the empty-list text is refreshed whenever
				// emptiness is recomputed.
				RaisePropertyChanged(nameof(NoItemsLabel));
				// The title gets the loaded count: with three items loaded, it is the localized
				// title followed by " (3)".
				Title = Localization.Default.GetText("UploadsTitle") + $" ({Items.Count})";
			}
		}

		#endregion
	}
}
