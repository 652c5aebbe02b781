/*
 * A string-to-string dictionary that serves as the tracking context.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Services.Tracking {
    public class TrackingContext : Dictionary<string, string>, ITrackingContext { }
}
