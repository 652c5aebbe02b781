/*
 * Holds image folder prefixes, each ending in a slash so that a file name can be appended
 * directly.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class ImageFolders
    {
        public const string InstrumentIconsFolder = "InstrumentIcons/";
        public const string GenreIconsFolder = "Genres/";
        public const string ImagesFolder = "Images/";
        public const string PlayOptionsFolder = "PlayOptionIcons/";
    }
}
