namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// What the navigator's playlists tab shows.
    /// </summary>
    public enum PlaylistsNavigatorViewType
    {
        Playlists,
        PlaylistContent
    }
}
