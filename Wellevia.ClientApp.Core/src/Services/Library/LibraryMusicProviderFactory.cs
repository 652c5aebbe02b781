using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// Hands out the music provider for a library owner: a publisher's catalogue or the user's own
    /// library.
    /// </summary>
    public class LibraryMusicProviderFactory : ILibraryMusicProviderFactory
    {
        private readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;
        private readonly IPlatformInvoke<IUserProfileApi> _userPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LibraryMusicProviderFactory(IPlatformInvoke<IPublisherApi> publisherPlatform, IPlatformInvoke<IUserProfileApi> userPlatform)
        {
            _publisherPlatform = publisherPlatform;
            _userPlatform = userPlatform;
        }

        /// <summary>
        /// Both tab categories read the same user library; only a publisher link picks the
        /// publisher's catalogue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILibraryMusicProvider Get(LinkType linkType, TabCategory tabCategory)
        {
            if (linkType == LinkType.Publisher)
                return new PublisherLibraryMusicProvider(_publisherPlatform);

            return new UserLibraryMusicProvider(_userPlatform);
        }
    }
}
