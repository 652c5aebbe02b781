/*
 * Holds the switches and watermark text that decide which score viewer features are on. Every
 * value is set once by the constructor and has no public setter.
 */
using System.Diagnostics.CodeAnalysis;

namespace Wellevia.ClientApp.ScoreViewer.Shared {
    public class ScoreConfig
    {
        /// <summary>
        /// Builds a new instance on each read, with bookmarks, annotations and offline storage on,
        /// tutorials off, no watermark and preview mode off.
        /// </summary>
        public static ScoreConfig RegularUserConfig
            => new ScoreConfig(areBookmarksEnabled: true, areAnnotationsEnabled: true, isStoreOfflineEnabled: true, areTutorialsEnabled: false, watermarkText: null, isPreviewMode: false);
        
        public bool AreBookmarksEnabled { get; private set; }
        public bool AreAnnotationsEnabled { get; private set; }
        public bool IsStoreOfflineEnabled { get; private set; }
        public bool AreTutorialsEnabled { get; private set; }
        public string WatermarkText { get; private set; }

        /// <summary>
        /// This one is getter-only, while the others have private setters that nothing in this
        /// class calls after construction.
        /// </summary>
        public bool IsPreviewMode { get; }

        public ScoreConfig(bool areBookmarksEnabled, bool areAnnotationsEnabled, bool isStoreOfflineEnabled, bool areTutorialsEnabled, string watermarkText, bool isPreviewMode)
        {
            AreBookmarksEnabled = areBookmarksEnabled;
            AreAnnotationsEnabled = areAnnotationsEnabled;
            IsStoreOfflineEnabled = isStoreOfflineEnabled;
            AreTutorialsEnabled = areTutorialsEnabled;
            WatermarkText = watermarkText;
            IsPreviewMode = isPreviewMode;
        }
    }
}
