/*
 * Fixes the generic paged search result to edition hits.
 */
namespace Wellevia.Platform.Contracts.Search
{
    public class EditionSearchResult : GenericSearchResult<EditionSearchViewModel>
    {
        public EditionSearchResult()
        {
        }
    }
}
