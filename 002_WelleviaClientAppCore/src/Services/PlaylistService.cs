using Wellevia.Analytics;
using Wellevia.Analytics.Models;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Enums;
using Wellevia.ClientApp.Core.Enums;

namespace Wellevia.ClientApp.Core.Services
{
    public partial class PlaylistService : IPlaylistService
    {
        #region fields

        private readonly IDialogService _dialogService;
        /// <summary>
        /// Playlist API calls go through PlatformInvoke, which carries the shared retry policy and
        /// cache service.
        /// </summary>
        private readonly IPlatformInvoke<IPlaylistApi> _playlistApi;


        #endregion

        #region ctor

        /// <summary>
        /// Both dependencies come from the DI container; the popup that adds scores to playlists
        /// uses them.
        /// </summary>
        public PlaylistService(IDialogService dialogService,
                               IPlatformInvoke<IPlaylistApi> playlistApi)
        {
            _dialogService = dialogService;
            _playlistApi = playlistApi;
        }
        #endregion
    }
}
