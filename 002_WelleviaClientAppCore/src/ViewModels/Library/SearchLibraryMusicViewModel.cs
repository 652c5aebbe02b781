using System.Threading.Tasks;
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

        protected override SortMenuType MenuType => SortMenuType.SearchEditionMusic;


        public override async Task Populate()
        {
            await RunSafe(async () =>
            {
                // Errors raised here are handled by RunSafe rather than escaping Populate.
                var results = await UserProfileManager.Search(SearchContext.Edition, RequestData.Terms);

                SetCachedData(results);
            });
        }
    }
}
