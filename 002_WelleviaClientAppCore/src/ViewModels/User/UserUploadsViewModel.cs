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
using Wellevia.ClientApp.Core.Models;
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
		/// <summary>
		/// Holds the loaded items, the search term and the paging state; the list, search and
		/// paging in this class all go through it.
		/// </summary>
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
			SortViewModel = SortMenuViewModel.CreateByUploadSortOptions();

			Title = LocalizedTextSource.GetText("UploadsTitle");
			ViewOptions = new PageViewModel
			{
				BannerText = LocalizedTextSource.GetText("UploadsTitle"),
				ViewStyle = ViewStyle.Grid,
			};

			_dataAggregator = new LibraryDataAggregator<UploadsInfoViewModel>(GetData);

			_messenger = messenger;
			_uploadPlatform = uploadPlatform;
			_uploadService = uploadService;
			_dialogService = dialogService;

			OpenSortMenu = new MvxCommand<object>(OpenSortViewModel);
			ClearSearchFieldCommand = new MvxCommand(ClearSearchField);
		}

		#region ViewLifeCycle

		/// <summary>
		/// Subscriptions live only while the view is visible, so changes made while it is hidden
		/// are not applied to Items.
		/// </summary>
		public override void ViewAppearing()
		{
			// Tokens are kept in fields because the messenger drops subscriptions whose token is
			// no longer referenced.
			_uploadsChangeSubscription = _messenger.Subscribe<UploadsChangedMessage>(
				msg => HandleUploadsChange(msg));

			_offlineChangeSubscription = _messenger.Subscribe<OfflineItemChangedMessage>(
				msg => HandleOfflineChange(msg));
		}

		public override void ViewDisappearing()
		{
			_messenger.Unsubscribe<UploadsChangedMessage>(_uploadsChangeSubscription);
			_messenger.Unsubscribe<OfflineItemChangedMessage>(_offlineChangeSubscription);
		}

		#endregion

		#region Model

		/// <summary>
		/// Paging fetch: Offset is the count already loaded, so with 40 items loaded and
		/// NextPageSize 20 the request asks for items 40 to 59.
		/// </summary>
		private async Task<DataAggregationResult<UploadsInfoViewModel>> GetData(PageViewModel viewOptions, CancellationToken cancellationToken = default)
		{
			try
			{
				// ViewOptions is cleared both before the request and on failure, so a failed or
				// cancelled load leaves no options set.
				_dataAggregator.ViewOptions = null;
				var searchResult = await _uploadPlatform.Invoke((api, ct) =>
						api.GetFiles("all", new PagedQuery
						{
							Offset = _dataAggregator.SearchResult.Items.Count,
							PageSize = viewOptions.NextPageSize,
							Sort = viewOptions.ActiveSortMenu?.SortOption,
							Query = _dataAggregator.SearchTerm
						},
						ct),
					Priority.UserInitiated,
					cancellationToken);

				// Stops a result that arrived after cancellation from being returned.
				cancellationToken.ThrowIfCancellationRequested();
				var uploadsData = searchResult.Items
					.Select((x) => _uploadService.NewBetaFileRefModelToUploadsInfoViewModel(x))
					.ToList();

				// HasMore stays true while a page returns anything, so paging ends only after one
				// empty page.
				var dataAggregationResult = new DataAggregationResult<UploadsInfoViewModel>
				{
					Items = uploadsData,
					HasMore = uploadsData.Count > 0,
					ViewOptions = viewOptions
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

		/// <summary>
		/// async void because it runs as a messenger callback; items that are not loaded are
		/// ignored.
		/// </summary>
		private async void HandleOfflineChange(OfflineItemChangedMessage message)
		{
			var id = message.ItemId;
			var item = Items.FirstOrDefault(x => x.Id == id);
			if (item != null)
			{
				item.IsOffline = await _uploadService.IsAvailableOffline(id);
			}
		}

		/// <summary>
		/// Update and Delete only touch items already loaded; Create always inserts at the top.
		/// </summary>
		private async void HandleUploadsChange(UploadsChangedMessage msg)
		{
			switch (msg.Type)
			{
				case CRUDType.Create:
					OnApiFileCreated(msg.FileModel as UserFileRefModel);
					break;
				case CRUDType.Update:
					var oldItem = msg.PreviousState as UploadsInfoViewModel;
					var newItem = msg.ChangedState as UploadsInfoViewModel;

					// Assumes PreviousState and ChangedState are UploadsInfoViewModel instances.
					var editItem = Items.FirstOrDefault(i => i.Id == oldItem.Id);
					if (editItem != null)
					{
						editItem.Title = newItem.Title;
						editItem.Composer = newItem.Composer;
						editItem.Arranger = newItem.Arranger;
						editItem.Isbn = newItem.Isbn;
						editItem.Copyright = newItem.Copyright;
						editItem.Publisher = newItem.Publisher;
						editItem.PublishedDate = newItem.PublishedDate;
						editItem.Tags = newItem.Tags;
					}
					break;
				case CRUDType.Delete:
					var deleteItem = Items.FirstOrDefault(i => i.Id == msg.FileId);
					if (deleteItem != null)
					{
						Items.Remove(deleteItem);
					}
					break;
			}

			// Setting HasAnyItems also rewrites Title with the current count.
			HasAnyItems = Items.Count > 0;
		}

		private void OnApiFileCreated(UserFileRefModel fileModel)
		{
			// The count is Items.Count + 1 because the new item is inserted after the title is
			// set.
			if (Items.Count == 0)
			{
				Title = LocalizedTextSource.GetText("UploadsTitle");

				Title += $" ({Items.Count + 1})";
			}
			else
			{
				Title = LocalizedTextSource.GetText("UploadsTitle") + $" ({Items.Count + 1})";
			}

			Items.Insert(0, _uploadService.NewBetaFileRefModelToUploadsInfoViewModel(fileModel));
		}

		private void OnFileUploadQueued(string userFileId)
		{
			if (Title == LocalizedTextSource.GetText("UploadsTitle"))
			{
				Title = LocalizedTextSource.GetText("UploadsTitle");
				var userFileRef = Items.FirstOrDefault(userFileTemp => userFileTemp.Id == userFileId);
				if (userFileRef != null)
				{
					Title += $" ({Items.Count})";
				}
			}
			else
			{
				Title = LocalizedTextSource.GetText("UploadsTitle") + $" ({Items.Count + 1})";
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

		public MvxObservableCollection<UploadsInfoViewModel> Items => _dataAggregator.Items;

		public IMvxCommand<object> OpenSortMenu { get; }
		public IMvxCommand ClearSearchFieldCommand { get; }
		/// <summary>
		/// With a search term active, the empty-list text differs from the one shown for no uploads
		/// at all.
		/// </summary>
		public string NoItemsLabel => !string.IsNullOrEmpty(_dataAggregator.SearchTerm)
			? LocalizedTextSource.GetText("UploadsTitle") + "."
			: LocalizedTextSource.GetText("UploadsTitle2");

		/// <summary>
		/// Write-only; cancellation of an earlier search is swallowed and other errors go to the
		/// dialog service.
		/// </summary>
		public string SearchTerm
		{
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
					_dialogService.HandleException(ex);
				}
			}
		}

		public bool MoreItemsAvailable { get; }

		public bool HasAnyItems
		{
			get => _hasAnyItems;
			// Title and NoItemsLabel are refreshed on every set, even when the value is unchanged.
			set
			{
				SetProperty(ref _hasAnyItems, value);
				RaisePropertyChanged(nameof(NoItemsLabel));
				Title = LocalizedTextSource.GetText("UploadsTitle") + $" ({Items.Count})";
			}
		}

		#endregion
	}
}
