using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class AnalyticsService : IAnalyticsService
    {
        private const string UserIdProperty = "UserId";

        private readonly ITrackingContext _trackingContext;
        private readonly IUserProfileManager _userProfileManager;

        public AnalyticsService(ITrackingContext trackingContext, IUserProfileManager userProfileManager)
        {
            _trackingContext = trackingContext;
            _userProfileManager = userProfileManager;
        }

        /// <summary>
        /// The properties are the tracking context with the event's own parameters over it, so
        /// filling in UserId does not change the caller's instance.
        /// </summary>
        public void Track(AnalyticsEvent ev)
        {
            var eventProperties = new Dictionary<string, string>(_trackingContext);
            foreach (var parameter in ev.AdditionalParameters ?? new Dictionary<string, string>())
                eventProperties[parameter.Key] = parameter.Value;

            AddUserIdToEvent(eventProperties);

            Analytics.TrackEvent(ev.Name, eventProperties);
        }

        /// <summary>
        /// Records the event through Track. The amount, currency and transactionId arguments are
        /// not passed on.
        /// </summary>
        public void TrackSubscription(AnalyticsEvent ev, double amount, string currency, string transactionId)
        {
            Track(ev);
        }

        private void AddUserIdToEvent(IDictionary<string, string> eventProperties)
        {
            // An existing non-empty UserId is kept. A null or empty one is replaced with the
            // profile's user id.
            if (eventProperties.TryGetValue(UserIdProperty, out var userId) && userId?.Length > 0)
            {
                return;
            }

            var analyticId = _userProfileManager.Profile?.UserId;
            eventProperties[UserIdProperty] = analyticId;
        }
    }
}
