using System;
using System.IO;
using Foundation;
using Wellevia.Platform.Contracts.Cms;

namespace Wellevia.ClientApp.Mac.Services
{
    /// <summary>
    /// Folders of the app on this machine: the cache root, the log folder and the bundled images.
    /// </summary>
    public static class EnvHelper
    {
        /// <summary>
        /// The app's own folder under the user's local application data.
        /// </summary>
        public static string AppDataPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppServiceEndpoints.ServiceQualifier);

        public static string CacheDirectoryPath => Path.Combine(AppDataPath, "Caches");

        public static string LogPath => Path.Combine(AppDataPath, "Logs");

        public static string ImagePath => Path.Combine(NSBundle.MainBundle.ResourcePath, Helpers.ImageFolders.ImagesFolder);
    }
}
