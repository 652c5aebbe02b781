/*
 * Lists the artists for the NavLink's id page by page, turning each returned artist into an
 * ArtistInfoViewModel appended to the base list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Shared;
using Wellevia.Platform.Contracts;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using static Wellevia.ClientApp.Core.ViewModels.ArtistInfoViewModel;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    public partial class LibraryArtistsViewModel : BaseLibraryViewModel
    {
        private readonly IPlatformInvoke<IUserProfileApi> _userPlatform;
        private readonly ILibraryService _libraryService;

        private string _entityId;
        private string _name;

        public LibraryArtistsViewModel(IPlatformInvoke<IUserProfileApi> userPlatform, ILibraryService libraryService)
        {
            _userPlatform = userPlatform;
            _libraryService = libraryService;
        }

        /// <summary>
        /// Setting _requestData lets the first LoadNextItems call fetch; the title keeps the link's
        /// text until items arrive.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            NavLink = link;
            _name = NavLink.Title;

            _requestData = true;
        }

        protected override SortMenuType MenuType => SortMenuType.Artists;

        /// <summary>
        /// Fetches the next page of the artists the user follows and appends it.
        /// </summary>
        protected override async Task GetItems()
        {
            _entityId = NavLink?.Id?.ToString();
            // The id is taken from NavLink on every call, so a link restored by ReloadModelState
            // is used by the next load.
            var page = await _userPlatform.Invoke(api => api.GetArtistsPaged(_entityId, _viewOptions));

            // A null page or null item list appends nothing instead of failing.
            Items.AddRange((page?.Items ?? new List<ArtistModel>())
                .Select(artist => new ArtistInfoViewModel(artist, NavigateToLink, _libraryService)));

            _viewOptions.ContinuationToken = page?.ContinuationToken;
            // A returned token "t2" keeps further loading possible; a null or empty token, or
            // LoadAllItems being set, ends it.
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(page?.ContinuationToken);
            // Example: with the name "Artists" and 12 items the title reads "Artists (12)"; with
            // none it stays "Artists".
            Title = Items.Count > 0 ? $"{_name} ({ItemsCount})" : _name;
        }

        protected override void SaveModelState(IMvxBundle bundle)
        {
            // Only the NavLink is saved, as JSON under the base class's key; ReloadModelState
            // restores it for the next GetItems.
            bundle.Data[NavLinkKey] = JsonConvert.SerializeObject(NavLink);
        }

        protected override void ReloadModelState(IMvxBundle bundle)
        {
            var navLink = bundle.Data[NavLinkKey];
            NavLink = JsonConvert.DeserializeObject<NavLink>(navLink);
        }
    }
}
