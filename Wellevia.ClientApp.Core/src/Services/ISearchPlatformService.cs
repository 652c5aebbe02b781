/*
 * Declares platform searches: the FindAll methods take a title and an artist together with a
 * required cancellation token, while the Search methods take one term and page options and no
 * token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public interface ISearchPlatformService
    {
        Task<List<ArtistProfileSearchViewModel>> FindAllArtists(string title, string artist, CancellationToken cancellationToken);

        /// <summary>
        /// Playlist lookup also takes a filter string and page options, while FindAllArtists
        /// returns a plain list with no paging.
        /// </summary>
        Task<PlaylistsSearchResult> FindAllPlaylists(string title, string artist, string filter, PageViewModel viewOptions, CancellationToken cancellationToken);

        Task<ArtistSearchResult> SearchArtist(string searchTerm, PageViewModel viewOptions);

        Task<EditionSearchResult> SearchEdition(string searchTerm, PageViewModel viewOptions);

        Task<PlaylistsSearchResult> SearchPlaylist(string searchTerm, PageViewModel viewOptions);
    }
}
