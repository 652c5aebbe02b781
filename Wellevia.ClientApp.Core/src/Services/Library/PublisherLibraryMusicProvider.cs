/*
 * Pages through a publisher's library music by passing the entity id and page request to the
 * publisher platform API and returning its task as is.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public class PublisherLibraryMusicProvider : ILibraryMusicProvider
    {
        private readonly IPlatformInvoke<IPublisherApi> _publisherPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublisherLibraryMusicProvider(IPlatformInvoke<IPublisherApi> publisherPlatform)
        {
            _publisherPlatform = publisherPlatform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<PagedResultModel<MusicItemModel>> GetLibraryMusicItems(string entityId, PageViewModel request)
        {
            // There are no null checks, logging or catching here, so any failure from the call is
            // left to the caller.
            return _publisherPlatform.Invoke(a => a.GetLibraryPaged(entityId, request));
        }
    }
}
