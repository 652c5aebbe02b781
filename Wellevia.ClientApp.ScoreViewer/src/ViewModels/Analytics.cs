using MvvmCross;
using Wellevia.ClientApp.Core.Services.Analytics;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// Reports what the user does in the score viewer to the app's analytics.
    /// </summary>
    public static class Analytics
    {
        public static void Track(string eventName)
        {
            if (Mvx.IoCProvider.TryResolve(out IAnalyticsService analytics))
                analytics.Track(new AnalyticsEvent(0, eventName));
        }
    }
}
