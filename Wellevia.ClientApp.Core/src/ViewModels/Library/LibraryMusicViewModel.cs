/*
 * Lists music for the NavLink's owner page by page through a provider chosen by link type and tab
 * category, appending each item as an EditionItemViewModel. Prepare takes the tab category, which
 * picks the search hint and the empty-list text. UpdateListHeader sets the counted title and
 * raises change notices for both texts, after Prepare and after every page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Music;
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
        /// <summary>
        /// Activity or Library; it decides the hint, the empty-list text and which provider the
        /// factory returns.
        /// </summary>
        private TabCategory _tabCategory;
        private MvxObservableCollection<EditionItemViewModel> _items;

        public LibraryMusicViewModel(ILibraryMusicProviderFactory musicProviderFactory, ILibraryService libraryService)
        {
            _musicProviderFactory = musicProviderFactory;
            _libraryService = libraryService;
        }

        /// <summary>
        /// Returns resource keys, not display text: "search_library_all" for the Activity tab,
        /// otherwise "search_library_music".
        /// </summary>
        public override string TextHintResource => _tabCategory == TabCategory.Activity
            ? "search_library_all"
            : "search_library_music";

        public string NoItemsLabel => _tabCategory == TabCategory.Activity
            ? Localization.Default.GetText("library_applicable_no_items")
            : Localization.Default.GetText("library_music_no_items");

        /// <summary>
        /// Recomputed after each page so the view can show NoItemsLabel while the list is empty.
        /// </summary>
        public bool HasAnyItems
        {
            get => _hasAnyItems;
            set => SetProperty(ref _hasAnyItems, value);
        }

        public override void Prepare(NavLink link)
        {
            NavLink = link;
            _name = NavLink.Title;

            // Only a library music link for the Activity tab opens all items; any other link
            // opens the library's music.
            _tabCategory = (NavLink as LibraryMusicNavLink)?.TabCategory ?? TabCategory.Library;

            UpdateListHeader();
            // Set so the first LoadNextItems call fetches a page.
            _requestData = true;
        }

        protected override SortMenuType MenuType => SortMenuType.Music;

        /// <summary>
        /// Fetches the next page of the owner's music and appends it.
        /// </summary>
        protected override async Task GetItems()
        {
            _entityId = NavLink?.Id?.ToString();
            // The provider is built once, on the first load, from the link type (User when the
            // link gives none) and the tab category. Later loads reuse it, including fresh loads
            // after a search or a sort.
            _musicProvider = _musicProvider ?? _musicProviderFactory.Get(NavLink?.LinkType ?? LinkType.User, _tabCategory);

            var page = await _musicProvider.GetLibraryMusicItems(_entityId, _viewOptions);
            // A null page gives an empty list, and ToList builds all entries before they are
            // appended together.
            var pageItems = (page?.Items ?? new List<MusicItemModel>())
                .Select(item => new EditionItemViewModel(item, NavigateToLink, _libraryService))
                .ToList();

            Items.AddRange(pageItems);

            _viewOptions.ContinuationToken = page?.ContinuationToken;
            // A non-empty continuation token keeps paging open unless LoadAllItems is set; a null
            // or empty token closes it.
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(page?.ContinuationToken);
            HasAnyItems = Items.Count > 0;
            UpdateListHeader();
        }

        /// <summary>
        /// The header shows the owner's name and, once loaded, the number of listed items.
        /// </summary>
        private void UpdateListHeader()
        {
            // Example: with the owner name "Mia" and 30 items the title reads "Mia (30)"; before
            // any items it is just "Mia".
            Title = Items.Count > 0 ? $"{_name} ({ItemsCount})" : _name;
            // TextHintResource and NoItemsLabel are computed properties, so the view learns of a
            // new tab category only through these notices.
            RaisePropertyChanged(nameof(TextHintResource));
            RaisePropertyChanged(nameof(NoItemsLabel));
        }

        protected override void SaveModelState(IMvxBundle bundle)
        {
            // Only the NavLink is saved as JSON; ReloadModelState restores it, and GetItems reads
            // its id on the next load.
            bundle.Data[NavLinkKey] = JsonConvert.SerializeObject(NavLink);
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            var navLink = bundle.Data[NavLinkKey];
            NavLink = JsonConvert.DeserializeObject<NavLink>(navLink);
        }
    }
}
