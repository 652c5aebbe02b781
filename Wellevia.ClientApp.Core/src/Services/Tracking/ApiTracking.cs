/*
 * Exposes a lazily built, shared collection of two tracking key names: Endpoint and Method.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Services.Tracking {
    public static class ApiTracking {
        private static IReadOnlyCollection<string> _keys;
        public static IReadOnlyCollection<string> Keys => _keys ?? (_keys = new[] { "Endpoint", "Method"});
    }
}
