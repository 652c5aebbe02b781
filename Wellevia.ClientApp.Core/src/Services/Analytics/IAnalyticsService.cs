/*
 * Analytics contract: track plain events, or subscription events with amount, currency and
 * transaction id.
 */
namespace Wellevia.ClientApp.Core.Services.Analytics
{
    public interface IAnalyticsService
    {
        void Track(AnalyticsEvent ev);
        void TrackSubscription(AnalyticsEvent ev, double amount, string currency, string transactionId);
    }
}
