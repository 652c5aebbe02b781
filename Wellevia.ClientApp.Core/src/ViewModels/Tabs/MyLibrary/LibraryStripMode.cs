namespace Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary
{
    /// <summary>
    /// Content shown in the library strip.
    /// </summary>
    internal enum LibraryStripMode
    {
        Recommended,
        RecentlyPlayed,
        Offline,
        /// <summary>
        /// No strip is shown yet.
        /// </summary>
        None,
        Uploads,
        Playlists,
        /// <summary>
        /// Playlists shown stacked rather than in a row.
        /// </summary>
        Stack
    }
}
