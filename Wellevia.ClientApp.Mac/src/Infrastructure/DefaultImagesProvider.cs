/*
 * Gives the app a fixed set of fallback image file paths: avatars and headers for users, artists
 * and publishers, playlist and work-title covers, list and tile placeholders, onboarding art and
 * dialog icons. Each getter returns the string its initializer built, and nothing in the class
 * opens or loads a file, so a missing or renamed asset shows up only where a consumer uses the
 * path.
 */
using System.IO;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Paths to the bundled placeholder images under EnvHelper.ImagePath. Each path is combined
    /// once, when the provider is created, and the files are not checked for existence.
    /// </summary>
    public class DefaultImagesProvider : IDefaultImagesProvider
    {
        /// <summary>
        /// Path.Combine throws ArgumentNullException when EnvHelper.ImagePath is null, so every
        /// initializer, and with it the constructor, fails in that case.
        /// </summary>
        public string UserAvatar { get; } = Path.Combine(EnvHelper.ImagePath, "UserAvatar.jpg");
        public string UserHeader { get; } = Path.Combine(EnvHelper.ImagePath, "UserHeader.jpg");
        /// <summary>
        /// The artist paths point at files named Composer, so the bundled asset names must stay as
        /// written even though the properties say Artist.
        /// </summary>
        public string ArtistAvatar { get; } = Path.Combine(EnvHelper.ImagePath, "ComposerAvatar.jpg");
        public string ArtistHeader { get; } = Path.Combine(EnvHelper.ImagePath, "ComposerHeader.jpg");
        public string PublisherAvatar { get; } = Path.Combine(EnvHelper.ImagePath, "PublisherAvatar.jpg");
        public string PublisherHeader { get; } = Path.Combine(EnvHelper.ImagePath, "PublisherHeader.jpg");
        public string PlaylistCover { get; } = Path.Combine(EnvHelper.ImagePath, "PlaylistCover.jpg");
        public string PlaylistHeader { get; } = Path.Combine(EnvHelper.ImagePath, "PlaylistHeader.jpg");
        public string WorktitleCover { get; } = Path.Combine(EnvHelper.ImagePath, "WorktitleCover.jpg");
        public string WorktitleHeader { get; } = Path.Combine(EnvHelper.ImagePath, "WorktitleHeader.jpg");
        /// <summary>
        /// ItemPlaceholder and ListArtist use file names that differ from the property names
        /// (PlaceholderListItem.jpg and TileArtist.jpg), so renaming an asset means changing the
        /// string here, not the property.
        /// </summary>
        public string ItemPlaceholder { get; } = Path.Combine(EnvHelper.ImagePath, "PlaceholderListItem.jpg");
        public string ListArtist { get; } = Path.Combine(EnvHelper.ImagePath, "TileArtist.jpg");
        /// <summary>
        /// ListCover and TileCover name the same file, so replacing that image changes both.
        /// </summary>
        public string ListCover { get; } = Path.Combine(EnvHelper.ImagePath, "TileCover.jpg");
        /// <summary>
        /// Lozenge is an SVG while most placeholders are JPGs, so whatever draws it must handle a
        /// vector format.
        /// </summary>
        public string Lozenge { get; } = Path.Combine(EnvHelper.ImagePath, "Lozenge.svg");
        public string TileCover { get; } = Path.Combine(EnvHelper.ImagePath, "TileCover.jpg");
        /// <summary>
        /// Blank is the only PNG in the set.
        /// </summary>
        public string Blank { get; } = Path.Combine(EnvHelper.ImagePath, "Blank.png");

        /// <summary>
        /// Onboarding pages 1 to 3 each have a portrait image, a landscape image and an SVG wave.
        /// </summary>
        public string Onboarding_Image1_Portrait { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingImage1.jpg");

        public string Onboarding_Image1_Landscape { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingImage1_Landscape.jpg");

        /// <summary>
        /// The wave files follow their own OnboardingWaveN naming, apart from the OnboardingImageN
        /// photos of the same page.
        /// </summary>
        public string Onboarding_Image1_Wave { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingWave1.svg");

        public string Onboarding_Image2_Portrait { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingImage2.jpg");

        public string Onboarding_Image2_Landscape { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingImage2_Landscape.jpg");

        public string Onboarding_Image2_Wave { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingWave2.svg");

        public string Onboarding_Image3_Portrait { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingImage3.jpg");

        public string Onboarding_Image3_Landscape { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingImage3_Landscape.jpg");

        public string Onboarding_Image3_Wave { get; } = Path.Combine(EnvHelper.ImagePath, "OnboardingWave3.svg");

        /// <summary>
        /// These three icons are SVGs like the waves, for consumers that draw vector images.
        /// </summary>
        public string StoreIcon { get; } = Path.Combine(EnvHelper.ImagePath, "StoreIcon.svg");

        public string ErrorDialogIcon { get; } = Path.Combine(EnvHelper.ImagePath, "ErrorDialogIcon.svg");

        public string SuccessDialogIcon { get; } = Path.Combine(EnvHelper.ImagePath, "SuccessDialogIcon.svg");
    }
}
