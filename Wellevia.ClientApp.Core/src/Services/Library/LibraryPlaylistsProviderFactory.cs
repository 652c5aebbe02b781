/*
 * Picks a playlists provider by the type of library owner. Publisher links get a publisher-backed
 * provider, and every other link type gets the user-profile provider. The factory only holds the
 * two platform clients it is given and passes the matching one to a new provider on each call.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// Hands out the playlists provider for a library owner: a publisher's playlists or the user's
    /// own and followed playlists.
    /// </summary>
    public class LibraryPlaylistsProviderFactory : ILibraryPlaylistsProviderFactory
    {
        private readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;
        private readonly IPlatformInvoke<IUserProfileApi> _userPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibraryPlaylistsProviderFactory(IPlatformInvoke<IPublisherApi> publisherPlatform, IPlatformInvoke<IUserProfileApi> userPlatform)
        {
            _publisherPlatform = publisherPlatform;
            _userPlatform = userPlatform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILibraryPlaylistsProvider Get(LinkType linkType)
        {
            // Only Publisher is tested; any other value falls through to the user provider.
            if (linkType == LinkType.Publisher)
                return new PublisherLibraryPlaylistsProvider(_publisherPlatform);

            // A new provider is built on every call, and nothing is cached or shared between
            // callers.
            return new UserLibraryPlaylistsProvider(_userPlatform);
        }
    }
}
