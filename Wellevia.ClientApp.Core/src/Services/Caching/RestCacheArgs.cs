/*
 * Reads a Refit API call given as an expression and builds its cache arguments. It does so only
 * when the called method carries both ApiCacheAttribute and a Refit HTTP method attribute: the
 * arguments then hold the lifetime, HTTP method, route and keyed parameter values. Otherwise it
 * returns the one shared non-cacheable instance. CacheKey joins these values into one string, so
 * two calls share an entry only when method, route, UI language and every keyed argument match.
 */
using Wellevia.ClientApp.Core.ApiClient;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Refit;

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

        public string CacheKey
        {
            get
            {
                // Sorting by name makes the key independent of parameter order, e.g. GET on
                // /Items/{id} with id 5 in en-US gives "get:/items/{id}:id:5,lang:en-US"; only
                // method and path are lowercased.
                var keyValues = Parameters.OrderBy(p => p.Key).Select(e => $"{e.Key}:{e.Value}");
                return $"{Method?.ToLower()}:{Path?.ToLower()}:" + string.Join(",", keyValues);
            }
        }

        public TimeSpan ExpirationInterval => TimeSpan.FromMilliseconds(this.Lifetime);

        public static RestCacheArgs DoNotCache { get { return DoNotCacheValue; } }

        /// <summary>
        /// A call of an API method marked [ApiCache] is cacheable for the attribute's lifetime; its
        /// key holds the HTTP method, the route, the UI language and the values of the parameters
        /// marked [ApiCacheKey]. Any other call gives DoNotCache.
        /// </summary>
        public static RestCacheArgs For<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> restExpression)
        {
            // Only a lambda whose body is a direct method call can be read; anything else is not
            // cached.
            if (!(restExpression.Body is MethodCallExpression call))
                return DoNotCache;
            var cache = call.Method.GetCustomAttribute<ApiCacheAttribute>();
            var http = call.Method.GetCustomAttribute<HttpMethodAttribute>();
            if (cache == null || http == null)
                return DoNotCache;

            // The UI language is always part of a cacheable key, so after a language switch
            // entries cached in another language are not found.
            var parameters = new Dictionary<string, string> { [LangKey] = CultureInfo.CurrentUICulture.Name };
            var methodParameters = call.Method.GetParameters();
            for (var i = 0; i < methodParameters.Length; i++)
            {
                if (methodParameters[i].GetCustomAttribute<ApiCacheKeyAttribute>() == null)
                    continue;
                // The argument expression is compiled and run on its own to get its current value,
                // e.g. a captured local holding 5 yields 5.
                var value = Expression.Lambda(call.Arguments[i]).Compile().DynamicInvoke();
                // Invariant culture keeps numbers and dates in the key the same whatever the
                // device culture; a null value becomes an empty string.
                parameters[methodParameters[i].Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            return new RestCacheArgs(true)
            {
                Lifetime = cache.Lifetime,
                Method = http.Method.Method,
                Path = http.Path,
                Parameters = parameters
            };
        }
    }
}
