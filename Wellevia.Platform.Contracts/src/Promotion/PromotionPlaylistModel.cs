/*
 * Holds a playlist's summary as plain string properties, each null until assigned, with no
 * behavior or checks.
 */
namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionPlaylistModel
    {
        public string PlaylistRef { get; set; }

        public string Title { get; set; }

        public string CoverUrl { get; set; }

        public string OwnerName { get; set; }

        public string OwnerLogoUrl { get; set; }

        public string Description { get; set; }
    }
}
