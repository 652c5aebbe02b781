namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    /// <summary>
    /// Describes the sections to be displayed.
    /// </summary>
    public enum SearchItemType
    {
        /// <summary>
        /// The section title
        /// </summary>
        Title,

        /// <summary>
        /// The show button.
        /// </summary>
        ShowAllButton,

        /// <summary>
        /// The artist item.
        /// </summary>
        ArtistItem,

        /// <summary>
        /// The playlist item.
        /// </summary>
        PlaylistItem,

        /// <summary>
        /// The music item.
        /// </summary>
        MusicItem
    }
}
