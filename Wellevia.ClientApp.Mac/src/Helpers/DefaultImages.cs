/*
 * Names the fallback images for the covers, avatars and header images of playlists, works,
 * publishers, artists and users, plus two general images.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class DefaultImages
    {
        public const string PlaylistCover = "PlaylistCover";
        public const string WorktitleCover = "WorkCover";
        public const string SharedWithYouCover = "SharedWithYouCover";
        public const string PublisherAvatar = "PublisherAvatar";
        public const string ArtistAvatar = "ArtistAvatar";
        public const string UserAvatar = "UserAvatar";
        public const string ArtistHeaderImage = "ArtistHeaderImage";
        public const string PlaylistHeaderImage = "PlaylistHeaderImage";
        public const string PublisherHeaderImage = "PublisherHeaderImage";
        public const string UserHeaderImage = "UserHeaderImage";
        /// <summary>
        /// The field name and value differ, so trace it by its text.
        /// </summary>
        public const string GirlWithViolin = "si_cover";
        /// <summary>
        /// The value is Banner, not a placeholder name.
        /// </summary>
        public const string GreyPlaceholder = "Banner";
    }
}
