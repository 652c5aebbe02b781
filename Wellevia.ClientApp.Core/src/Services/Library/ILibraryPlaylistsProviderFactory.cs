/*
 * Chooses a playlist provider by link type; the provider returned is disposable.
 */
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public interface ILibraryPlaylistsProviderFactory
    {
        ILibraryPlaylistsProvider Get(LinkType linkType);
    }
}
