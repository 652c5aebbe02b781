using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Library tab of an artist page: the artist's music and playlists.
    /// </summary>
    public class ArtistLibraryViewModel : BaseLibraryTabViewModel<ArtistModel>
    {
        private readonly IPlatformInvoke<IArtistApi> _platform;

        /// <summary>
        /// The artist's music and playlists are read through the artist API.
        /// </summary>
        public ArtistLibraryViewModel(string artistId, ILibraryService libraryService)
            : base(new ModelState { Id = artistId }, Mvx.IoCProvider.Resolve<IMvxNavigationService>(), libraryService)
        {
            _platform = Mvx.IoCProvider.Resolve<IPlatformInvoke<IArtistApi>>();
        }

        /// <summary>
        /// One page of the artist's music for the given page options.
        /// </summary>
        protected override Task<PagedResultModel<MusicItemModel>> GetMusic(string id, PageViewModel pageViewModel)
        {
            return _platform.Invoke(api => api.GetLibraryPaged(id, pageViewModel));
        }

        protected override Task<PagedResultModel<PlaylistModel>> GetPlaylists(string id, PageViewModel pageViewModel)
        {
            return _platform.Invoke(api => api.GetPlaylistsPaged(id, pageViewModel, CancellationToken.None));
        }
    }
}
