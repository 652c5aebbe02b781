namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// The labels the popups log their steps under.
    /// </summary>
    public static class Constants
    {
        public const string ScoreViewerPlaylistsNavigatorNativeInitializationLabel = "ScoreViewerPlaylistsNavigatorNativeInitialization";
    }
}
