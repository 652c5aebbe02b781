/*
 * Fixes the generic paged search result to playlist hits.
 */
namespace Wellevia.Platform.Contracts.Search
{
    public class PlaylistsSearchResult : GenericSearchResult<PlaylistSearchViewModel>
    {
        public PlaylistsSearchResult()
        {
        }
    }
}
