/*
 * Marks an API method as cacheable for a lifetime given in seconds and stores that lifetime in
 * milliseconds.
 */
using System;

namespace Wellevia.ClientApp.Core.Services.Caching
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiCacheAttribute : Attribute
    {
        public ApiCacheAttribute(int lifetimeInSeconds)
        {
            // For example, 43200 seconds becomes 43200000 milliseconds.
            Lifetime = (long)TimeSpan.FromSeconds(lifetimeInSeconds).TotalMilliseconds;
        }

        public long Lifetime { get; }

        public const int CacheLifetimeInSeconds = 43200;
    }
}
