/*
 * Pages through a publisher's playlists by passing the entity id, page request and cancellation
 * token to the publisher platform API and returning its task unwrapped.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public class PublisherLibraryPlaylistsProvider : ILibraryPlaylistsProvider
    {
        private readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublisherLibraryPlaylistsProvider(IPlatformInvoke<IPublisherApi> publisherPlatform)
        {
            _publisherPlatform = publisherPlatform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<PagedResultModel<PlaylistModel>> GetLibraryPlaylistsItems(string entityId, PageViewModel request, CancellationToken token)
        {
            // The token goes into the API call itself, so whether cancelling it stops the request
            // depends on how that call honours it.
            return _publisherPlatform.Invoke(a => a.GetPlaylistsPaged(entityId, request, token));
        }

        /// <summary>
        /// The provider keeps no connection or cache of its own, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
