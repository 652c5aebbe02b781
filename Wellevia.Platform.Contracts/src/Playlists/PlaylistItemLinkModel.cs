/*
 * Adds nothing to LinkModel; it only gives playlist item links their own type.
 */
namespace Wellevia.Platform.Contracts.Playlists
{
    using Wellevia.Platform.Contracts.Content;

    public class PlaylistItemLinkModel : LinkModel
    {
    }
}
