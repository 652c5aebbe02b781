namespace Wellevia.ClientApp.Core.ViewModels.Analytics
{
    /// <summary>
    /// Properties of the score viewer's analytics events.
    /// </summary>
    public static class CoreAnalyticsConstants
    {
        public const string Property_CloseScoreClickedOnBackButton = "CloseScoreClickedOnBackButton";
    }
}
