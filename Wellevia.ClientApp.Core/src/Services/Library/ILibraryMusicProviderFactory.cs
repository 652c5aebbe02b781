/*
 * Chooses a music provider by link type and tab category.
 */
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public interface ILibraryMusicProviderFactory
    {
        ILibraryMusicProvider Get(LinkType linkType, TabCategory tabCategory);
    }
}
