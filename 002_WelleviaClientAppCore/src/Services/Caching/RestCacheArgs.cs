using Wellevia.ClientApp.Core.ApiClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.Core.Services.Caching
{
    public class RestCacheArgs
    {
        private static readonly RestCacheArgs DoNotCacheValue = new RestCacheArgs(false);
        private const string LangKey = "lang";

        private RestCacheArgs(bool isCacheable)
        {
            IsCacheable = isCacheable;
        }

        public bool IsCacheable { get; }

        public long Lifetime { get; private set; }

        public string Method { get; private set; }

        public string Path { get; private set; }

        public IDictionary<string, string> Parameters { get; private set; }

        /// <summary>
        /// Parameters are sorted by key so the same arguments in any order give one key, e.g. GET
        /// /a with b=2,a=1 becomes "get:/a:a:1,b:2".
        /// </summary>
        public string CacheKey
        {
            get
            {
                var keyValues = Parameters.OrderBy(p => p.Key).Select(e => $"{e.Key}:{e.Value}");
                // Parameters must be set before reading the key, or OrderBy throws on null.
                return $"{Method?.ToLower()}:{Path?.ToLower()}:" + string.Join(",", keyValues);
            }
        }

        public TimeSpan ExpirationInterval => TimeSpan.FromMilliseconds(this.Lifetime);

        /// <summary>
        /// Shared single instance; its lifetime is 0 and it is not cacheable.
        /// </summary>
        public static RestCacheArgs DoNotCache { get { return DoNotCacheValue; } }
    }
}
