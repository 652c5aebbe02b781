/*
 * Filter and paging input for recently played items, by title and artist reference or name.
 */
namespace Wellevia.Shared
{
    public class RecentlyPlayedFilter
    {
        public string TitleFilter { get; set; }
        public string ArtistRef { get; set; }
        public string ArtistName { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
