/*
 * Sort choices a sort menu offers, with None as the zero default.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public enum SortMenuItemType
    {
        None = 0,
        RecentFirst,
        TitleAscending,
        ArtistAscending
    }
}
