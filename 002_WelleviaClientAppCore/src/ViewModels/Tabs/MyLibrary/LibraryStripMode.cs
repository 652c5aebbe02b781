namespace Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary
{
    /// <summary>
    /// Content shown in the library strip.
    /// </summary>
    internal enum LibraryStripMode
    {
        Recommended,
        RecentlyPlayed,
        Offline
    }
}
