/*
 * Supplies a fallback image string for each kind of visual slot in the app: avatars and headers
 * for users, artists and publishers, covers and headers for playlists and work titles, generic
 * list and tile placeholders, onboarding art, and dialog and store icons. All members are
 * read-only, so callers only read these values.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IDefaultImagesProvider
    {
        /// <summary>
        /// Avatar and header come in pairs for each profile kind: user, artist and publisher.
        /// </summary>
        string UserAvatar { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string UserHeader { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string ArtistAvatar { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string ArtistHeader { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string PublisherAvatar { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string PublisherHeader { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Playlists and work titles each get a cover image and a header image.
        /// </summary>
        string PlaylistCover { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string PlaylistHeader { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string WorktitleCover { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string WorktitleHeader { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Generic placeholders for list rows, tiles and lozenges, plus a blank image.
        /// </summary>
        string ItemPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string ListArtist { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string ListCover { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Lozenge { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string TileCover { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Blank { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Three onboarding images, each in portrait, landscape and wave variants, giving nine
        /// members.
        /// </summary>
        string Onboarding_Image1_Portrait { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image1_Landscape { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image1_Wave { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image2_Portrait { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image2_Landscape { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image2_Wave { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image3_Portrait { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image3_Landscape { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string Onboarding_Image3_Wave { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string StoreIcon { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string ErrorDialogIcon { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        string SuccessDialogIcon { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
