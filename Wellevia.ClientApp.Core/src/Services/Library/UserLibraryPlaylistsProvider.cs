using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// Pages through the user's own and followed playlists by calling the user profile API.
    /// </summary>
    public class UserLibraryPlaylistsProvider : ILibraryPlaylistsProvider
    {
        private readonly IPlatformInvoke<IUserProfileApi> _userPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserLibraryPlaylistsProvider(IPlatformInvoke<IUserProfileApi> userPlatform)
        {
            _userPlatform = userPlatform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<PagedResultModel<PlaylistModel>> GetLibraryPlaylistsItems(string entityId, PageViewModel request, CancellationToken token)
        {
            return _userPlatform.Invoke(a => a.GetAllPlaylistsPaged(entityId, request, token));
        }

        /// <summary>
        /// The provider keeps no connection or cache of its own, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
