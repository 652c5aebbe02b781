using System;
using System.Threading;
using System.Threading.Tasks;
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
			set => RaiseAndSetIfChanged(ref _pageModel, value);
		}

		private bool RequestData => _wasRequested == false;

		private readonly ILibraryService _libraryService;

		private readonly SemaphoreSlim _semaphore;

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
		}
	}
}
