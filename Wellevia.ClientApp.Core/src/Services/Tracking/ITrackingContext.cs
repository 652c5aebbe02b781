using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Services.Tracking {
    /// <summary>
    /// Keys and values (see TrackingKeys) added to every tracked event.
    /// </summary>
    public interface ITrackingContext : IDictionary<string, string> { }
}
