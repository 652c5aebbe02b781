/*
 * Copies every key and value of a tracking context into a target dictionary, overwriting any keys
 * the target already holds.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Services.Tracking {
    public static class TrackingContextExtensions {
        public static void CopyTo(this ITrackingContext trackingContext, IDictionary<string, string> target) {
            foreach (var item in trackingContext) {
                target[item.Key] = item.Value;
            }
        }
    }
}
