using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Edition search; each populate queries with the current request terms and caches the whole
    /// result.
    /// </summary>
    public class SearchLibraryMusicViewModel : SearchLibraryViewModel
    {
        private readonly ILibraryService _libraryService;

        public SearchLibraryMusicViewModel(ISearchPlatformService searchPlatform, ILibraryService libraryService)
        {
            _searchPlatform = searchPlatform;
            _libraryService = libraryService;
        }

        protected override SortMenuType MenuType => SortMenuType.Music;

        /// <summary>
        /// Each load queries the editions with the current search term and page options.
        /// </summary>
        protected override async Task GetItems()
        {
            var results = await _searchPlatform.SearchEdition(_searchTerm, _viewOptions);

            AddPage(results?.Items?.Select(item => new EditionItemViewModel(item, NavigateToLink, _libraryService)) ?? Enumerable.Empty<BaseItemViewModel>(),
                results?.ContinuationToken);
        }
    }
}
