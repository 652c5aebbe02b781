using System;
using Wellevia.ClientApp.Core.Extensions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.ArtistOrPublisherWorktitleSection {
	/// <summary>
	/// Section listing works one page at a time through the supplied request delegate.
	/// </summary>
	public class WorktitleSection : SectionViewModel, IPaginableViewModel {
		private readonly IMvxNavigationService _navigationService;
		internal bool _wasRequested = false;
		private readonly IMvxLog _log;
		private readonly Func<PageViewModel, Task<PagedResultModel<MusicItemModel>>> _requestData;
		private PageViewModel _pageModel;

		public PageViewModel ViewOptions {
			get => _pageModel;
			set => SetProperty(ref _pageModel, value);
		}

		private bool RequestData => _wasRequested == false;

		private readonly ILibraryService _libraryService;

		private readonly SemaphoreSlim _semaphore;

		/// <summary>
		/// requestData loads one page of works for the page options it is given.
		/// </summary>
		public WorktitleSection(string title,
			Func<PageViewModel, Task<PagedResultModel<MusicItemModel>>> requestData,
			IMvxNavigationService navigationService,
			ILibraryService libraryService,
			string viewAllTitle = null,
			Action showAllAction = null,
			string noItemsMessage = null)
			: base(title, viewAllTitle, showAllAction, null, noItemsMessage) {
			_requestData = requestData;
			_navigationService = navigationService;
			_libraryService = libraryService;
			_semaphore = new SemaphoreSlim(1, 1);
			_pageModel = new PageViewModel();
			_log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<WorktitleSection>();
		}

		/// <summary>
		/// One page at a time; a call made while a page loads waits for it.
		/// </summary>
		public async Task LoadNextItems() {
			await _semaphore.WaitAsync();
			try {
				await GetNextPage();
			}
			catch (PlatformInvokeException ex) {
				_log.ErrorException("Failed to load the works of {0}", ex, Title);
			}
			finally {
				_semaphore.Release();
			}
		}

		/// <summary>
		/// Lists the first page again for the filter set in ViewOptions.
		/// </summary>
		public Task FilterBySearchTerm(CancellationToken ct) {
			Clear();
			if (ViewOptions != null) {
				ViewOptions.ContinuationToken = null;
			}
			_wasRequested = false;

			return ct.IsCancellationRequested ? Task.CompletedTask : LoadNextItems();
		}

		public bool IsMoreDataAvailable() {
			return RequestData;
		}

		/// <summary>
		/// Opens the page of a listed work, its artist or its publisher.
		/// </summary>
		private Task NavigateToLink(NavLink link) {
			return _navigationService.NavigateToLink(link);
		}

		/// <summary>
		/// Only the first call requests data; later calls return until _wasRequested is cleared.
		/// </summary>
		private async Task GetNextPage() {
			if (RequestData == false) {
				return;
			}

			// The flag is set before awaiting, so a second call made during the request is
			// skipped.
			_wasRequested = true;

			var pagedResult = await _requestData(ViewOptions);
			if (pagedResult?.Items != null) {
				foreach (var item in pagedResult.Items) {
					Add(new EditionItemViewModel(item, NavigateToLink, _libraryService));
				}
			}

			// Another page is requested only while the server hands back a continuation token.
			ViewOptions.ContinuationToken = pagedResult?.ContinuationToken;
			_wasRequested = string.IsNullOrEmpty(pagedResult?.ContinuationToken);
		}
	}
}
