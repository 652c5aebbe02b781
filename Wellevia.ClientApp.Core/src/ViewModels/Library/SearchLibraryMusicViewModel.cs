/*
 * Searches the platform for editions matching the current term and appends each page to the shared
 * list as edition items. Populate runs inside the base RunSafe, so a failed search is logged and
 * leaves the list unchanged. Paging rides on the base view options: AddPage stores each page's
 * continuation token there, and the next Populate sends it back.
 */
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public class SearchLibraryMusicViewModel : SearchLibraryViewModel
    {
        private readonly ILibraryService _libraryService;

        public SearchLibraryMusicViewModel(ISearchPlatformService searchPlatform, ILibraryService libraryService)
        {
            _searchPlatform = searchPlatform;
            _libraryService = libraryService;
        }

        protected override SortMenuType MenuType => SortMenuType.Music;


        public override async Task Populate()
        {
            await RunSafe(async () =>
            {
                var results = await _searchPlatform.SearchEdition(_searchTerm, _viewOptions);

                SetCachedData(results);
            });
        }

        /// <summary>
        /// Lists the found editions and keeps the page's continuation token.
        /// </summary>
        private void SetCachedData(EditionSearchResult results)
        {
            // When the results or their items are null, nothing is appended and the token becomes
            // null, so AddPage stops asking for more pages.
            AddPage(results?.Items?.Select(item => new EditionItemViewModel(item, NavigateToLink, _libraryService)) ?? Enumerable.Empty<BaseItemViewModel>(),
                results?.ContinuationToken);
        }
    }
}
