using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Base for library search screens; after base preparation, the filter control is shown only if
    /// the platform has options for the current search context.
    /// </summary>
    public abstract class SearchLibraryViewModel : BaseLibraryViewModel
    {
        protected ISearchPlatformService _searchPlatform;

        public bool IsVisibleNewPlaylist { get; protected set; }

        protected override SortMenuType MenuType => SortMenuType.None;

        public override void Prepare(NavLink link)
        {
            base.Prepare(link);
            SearchData.IsVisibleFilter = _searchPlatform.OptionsAvailable(this.SearchData.Search.Context);
        }
    }
}
