/*
 * Where a content strip gets its items, such as related music, recent plays, publishers, trends,
 * likes or library picks.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public enum ContentStripSourceType
    {
        RelatedMusic,
        RecentlyPlayed,
        VisitedPlaylist,
        Music,
        OtherPublisher,
        PublisherBackList,
        PublisherNewest,
        YourPublisher,
        Trending,
        YourLikes,
        Library,
        LibraryStaffPicks,
        LibraryNewAdditions
    }
}
