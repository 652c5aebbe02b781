/*
 * Sealed set of preview token options: a lifetime as a TimeSpan, a watermark string and four
 * Boolean flags whose names end in Off; each flag defaults to false.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;

    public sealed class PreviewTokenSettingsOutputModel
    {
        #region Public Fields

        public TimeSpan TokenDuration;
        public String WatermarkText;
        public Boolean BookmarksOff;
        public Boolean AnnotationOff;
        public Boolean StoreOfflineOff;
        public Boolean TutorialsAutomaticOpeningOff;
        #endregion
    }
}
