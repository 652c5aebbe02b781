/*
 * One shared instance sends the score page's analytics events. Each method passes Track a fixed
 * event name, or a prefix joined to its argument.
 */
namespace Wellevia.Shared.Analytics
{
    using Analytics = Wellevia.ClientApp.ScoreViewer.ViewModels.Analytics;

    /// <summary>
    /// The analytics events of the score page.
    /// </summary>
    public class AnalyticsShared
    {
        /// <summary>
        /// Created once at type initialization; GetInstance always returns this object.
        /// </summary>
        private static readonly AnalyticsShared Instance = new AnalyticsShared();

        public static AnalyticsShared GetInstance() => Instance;

        /// <summary>
        /// The direction is appended unchanged: "Next" gives "ScoreNavigation_Next".
        /// </summary>
        public void TrackScoreNavigation(string direction) => Analytics.Track("ScoreNavigation_" + direction);

        public void TrackScoreCloseSuccess(string property) => Analytics.Track("ScoreClose_" + property);

        public void TrackDynamicSymbolsOpen() => Analytics.Track("DynamicSymbols_Open");

        public void TrackDynamicSymbolsClose() => Analytics.Track("DynamicSymbols_Close");

        public void TrackAnnotationsLayersManagerOpen() => Analytics.Track("AnnotationLayers_Open");

        public void TrackAnnotationsLayersManagerClose() => Analytics.Track("AnnotationLayers_Close");

        public void TrackScorePageTap() => Analytics.Track("ScorePage_Tap");

        public void TrackScorePageLayers() => Analytics.Track("ScorePage_Layers");

        public void TrackScorePageSave() => Analytics.Track("ScorePage_Save");

        public void TrackScorePageUnsave() => Analytics.Track("ScorePage_Unsave");

        public void TrackScorePageHelp() => Analytics.Track("ScorePage_Help");

        public void TrackAutoPlayBannerNext() => Analytics.Track("AutoPlayBanner_Next");
    }
}
