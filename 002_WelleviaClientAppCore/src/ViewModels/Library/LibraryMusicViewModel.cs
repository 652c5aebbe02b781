using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils.Extensions;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.Shared;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public partial class LibraryMusicViewModel : BaseLibraryViewModel
    {
        private readonly ILibraryMusicProviderFactory _musicProviderFactory;
        private readonly ILibraryService _libraryService;

        private ILibraryMusicProvider _musicProvider;

        private string _entityId;
        private string _name;
        private bool _hasAnyItems;
        private TabCategory _tabCategory;
        private MvxObservableCollection<EditionItemViewModel> _items;

        /// <summary>
        /// The hint and the empty-list label both depend on the tab chosen in Prepare.
        /// </summary>
        public override string TextHintResource => _tabCategory == TabCategory.All
            ? "search_library_all"
            : "search_library_music";

        public string NoItemsLabel => _tabCategory == TabCategory.All
            ? _loc.Get("library_applicable_no_items")
            : _loc.Get("library_music_no_items");

        public bool HasAnyItems
        {
            set => RaisePropertyChanged(ref _hasAnyItems, value);
        }

        public override void Prepare(NavLink link)
        {
            NavLink = link;
            _name = NavLink.Title;

            // Any NavLink value other than LibraryTabNames.All opens the Music tab.
            _tabCategory = NavLink.Value == LibraryTabNames.All
                ? TabCategory.All
                : TabCategory.Music;

            // The header is updated only after _tabCategory is set, because the text depends on
            // the tab.
            UpdateListHeader();
            _requestData = true;
        }

        protected override SortMenuType MenuType => SortMenuType.Music;

        protected override void SaveModelState(IMvxBundle bundle)
        {
            bundle.Data[NavLinkKey] = JsonConvert.SerializeObject(NavLink);
        }

        /// <summary>
        /// Restores the NavLink only; _tabCategory and _name are set in Prepare and are not part of
        /// the saved state.
        /// </summary>
        protected override void ReloadModelState(IMvxBundle bundle)
        {
            var navLink = bundle.Data[NavLinkKey];
            NavLink = JsonConvert.DeserializeObject<NavLink>(navLink);
        }
    }
}
