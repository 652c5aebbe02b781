using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Same loading pattern as the artist tab, but for a publisher's music and playlists.
    /// </summary>
    public class PublisherLibraryViewModel : BaseLibraryTabViewModel<PublisherModel>
    {
        private readonly IPlatformInvoke<IPublisherApi> _platform;

        /// <summary>
        /// The publisher's music and playlists are read through the publisher API.
        /// </summary>
        public PublisherLibraryViewModel(IMvxNavigationService navigationService, ILibraryService libraryService, PublisherModel publisher)
            : base(new ModelState { Id = publisher?.Id }, navigationService, libraryService)
        {
            _platform = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPublisherApi>>();
            if (publisher != null)
            {
                Populate(publisher);
            }
        }

        /// <summary>
        /// One page of the publisher's music for the given page options.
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
