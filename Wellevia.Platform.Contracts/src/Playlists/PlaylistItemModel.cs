/*
 * Music item extended with a cover image and a saved flag.
 */
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.Platform.Contracts.Playlists
{
    public class PlaylistItemModel : MusicItemModel
    {
        public AssetModel CoverImage { set; get; }
        public bool IsSaved { set; get; }
    }
}
