/*
 * Sets up the client's API layer for tests against a running server, found at WELLEVIA_API_URL or
 * a local default. Setup builds an MvvmCross container with one HttpClient whose handler can be
 * told to fail requests, an in-memory API cache, and an authentication handler with in-memory
 * token storage. It then registers the generated API types as platform invokers, which tests fetch
 * through Invoker<TApi>. Each Setup call replaces Network and Authentication with new instances,
 * so neither failure counts nor tokens carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.IoC;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Caching;

namespace Wellevia.Tests.Core
{
    /// <summary>
    /// Joins the API layer as the app does (the registered HttpClient carries the server address)
    /// against the server stand-in at WELLEVIA_API_URL.
    /// </summary>
    public static class CoreTestServices
    {
        public static readonly string ApiUrl = (Environment.GetEnvironmentVariable("WELLEVIA_API_URL") ?? "http://127.0.0.1:5080").TrimEnd('/') + "/";

        /// <summary>Fails the first requests as if the network were down, then sends the rest on.</summary>
        public class FlakyHandler : DelegatingHandler
        {
            public int FailuresLeft;

            public FlakyHandler() : base(new HttpClientHandler()) { }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Decrement returns the new value atomically, so concurrent requests share one
                // count. With FailuresLeft = 2, the first call gets 1 and throws, the second gets
                // 0 and throws, and the third gets -1 and goes through. With the default 0 nothing
                // fails, and the field keeps falling below zero after that.
                if (Interlocked.Decrement(ref FailuresLeft) >= 0)
                    throw new HttpRequestException("Connection reset");
                return base.SendAsync(request, cancellationToken);
            }
        }

        /// <summary>A cache that holds entries in memory (the app's own cache needs the device's blob cache).</summary>
        public class MemoryApiCache : IApiCacheService
        {
            private readonly Dictionary<string, object> _entries = new Dictionary<string, object>();

            public RestCacheArgs GetCacheArgsForRestMethod<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> restExpression) => RestCacheArgs.For(restExpression);

            /// <summary>
            /// The stored object is cast to T, so a key must be read back as the type it was
            /// written with.
            /// </summary>
            public Task<CachedResult<T>> GetCachedIfExists<T>(string cacheKey) =>
                Task.FromResult(_entries.TryGetValue(cacheKey, out var value) ? new CachedResult<T> { Payload = (T)value, IsPresent = true } : new CachedResult<T>());

            /// <summary>
            /// The timespan is not kept, so an entry stays until Invalidate clears the whole cache.
            /// </summary>
            public Task UpdateCached<T>(string cacheKey, T data, TimeSpan timespan) { _entries[cacheKey] = data; return Task.CompletedTask; }

            public Task Invalidate<T>() => Invalidate();

            public Task Invalidate() { _entries.Clear(); return Task.CompletedTask; }
        }

        public static FlakyHandler Network { get; private set; }

        public static AuthenticationHandler Authentication { get; private set; }

        /// <summary>A fresh container with the generated APIs registered as the app registers them.</summary>
        public static void Setup()
        {
            var ioc = new MvxIoCProvider();
            Network = new FlakyHandler();
            ioc.RegisterSingleton(new HttpClient(Network) { BaseAddress = new Uri(ApiUrl) });
            ioc.RegisterSingleton<IApiCacheService>(new MemoryApiCache());
            // The token storage is new and empty, so each Setup starts with no stored token.
            Authentication = new AuthenticationHandler(new MemoryTokenStorage(), new AuthenticationSettings(ApiUrl + "connect/"));
            ioc.RegisterSingleton<IAccessTokenProvider>(Authentication);
            typeof(IPlatformInvoke<>).Assembly.CreatableTypes().EndingWith("Api").AsInterfaces().RegisterAsPlatformInvoke();
        }

        public static IPlatformInvoke<TApi> Invoker<TApi>() where TApi : class => Mvx.IoCProvider.Resolve<IPlatformInvoke<TApi>>();

        private class MemoryTokenStorage : ITokenStorage
        {
            private TokenData? _tokenData;

            public Task<TokenData?> Get() => Task.FromResult(_tokenData);

            public Task Store(TokenData tokenData) { _tokenData = tokenData; return Task.CompletedTask; }

            public Task Delete() { _tokenData = null; return Task.CompletedTask; }
        }
    }
}
