namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// What changed in the user's playlists.
    /// </summary>
    public enum PlaylistUpdateStatus
    {
        Created,
        RemoveItem,
        RemoveLinks,
        FollowedArtists,
        CountUpdate
    }
}
