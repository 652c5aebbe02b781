using Microsoft.AppCenter.Analytics;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class AnalyticsService : IAnalyticsService
    {
        private readonly ITrackingContext _trackingContext;
        private readonly IUserProfileManager _userProfileManager;

        public AnalyticsService(ITrackingContext trackingContext, IUserProfileManager userProfileManager)
        {
            _trackingContext = trackingContext;
            _userProfileManager = userProfileManager;
        }

        /// <summary>
        /// The event is cloned so that filling in UserId does not change the caller's instance.
        /// </summary>
        public void Track(AnalyticsEvent ev)
        {
            var analyticsEvent = ev.Clone();

            AddUserIdToEvent(analyticsEvent);

            var eventProperties = AnalyticsUtils.CreateEventParameters(analyticsEvent, _userProfileManager, _trackingContext);

            Analytics.TrackEvent(analyticsEvent.Name, eventProperties);
        }

        /// <summary>
        /// Records the event through Track. The amount, currency and transactionId arguments are
        /// not passed on.
        /// </summary>
        public void TrackSubscription(AnalyticsEvent ev, double amount, string currency, string transactionId)
        {
            Track(ev);
        }

        private void AddUserIdToEvent(AnalyticsEvent analyticsEvent)
        {
            // An existing non-empty UserId is kept. A null or empty one is replaced with the
            // profile's analytic id.
            if (analyticsEvent.UserId?.Length > 0)
            {
                return;
            }

            var analyticId = _userProfileManager.GetAnalyticId();
            analyticsEvent.UserId = analyticId;
        }
    }
}
