using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

using Akavache;
using Newtonsoft.Json;

using Wellevia.Platform.Contracts.Cms;

namespace Wellevia.ClientApp.Core.Services.Caching
{
    /// <summary>
    /// Defines the <see cref="ApiCacheService" />.
    /// </summary>
    public class ApiCacheService : IApiCacheService
    {
        /// <summary>
        /// Guards the per-type key lists, which are read, changed and written back.
        /// </summary>
        private readonly SemaphoreSlim _keysLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiCacheService"/> class.
        /// </summary>
        public ApiCacheService()
        {
            // Must be set before BlobCache is first used, since Akavache uses the application name
            // to place its cache storage.
            BlobCache.ApplicationName = AppServiceEndpoints.ServiceQualifier;
        }

        /// <summary>
        /// The GetCacheArgsForRestMethod.
        /// </summary>
        public RestCacheArgs GetCacheArgsForRestMethod<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> restExpression)
        {
            return RestCacheArgs.For(restExpression);
        }

        /// <summary>
        /// The GetCachedIfExists.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheKey">The cacheKey<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{CachedResult{T}}"/>.</returns>
        public async Task<CachedResult<T>> GetCachedIfExists<T>(string cacheKey)
        {
            try
            {
                // Akavache signals a missing or expired key with KeyNotFoundException, which is
                // turned into IsPresent = false instead of an error.
                var result = await BlobCache.UserAccount.GetObject<T>(cacheKey);
                return new CachedResult<T> { Payload = result, IsPresent = true };
            }
            catch (KeyNotFoundException)
            {
                return new CachedResult<T> { IsPresent = false };
            }
        }

        /// <summary>
        /// The Invalidate.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Invalidate()
        {
            // Clears every entry in the per-user cache, not only API responses.
            await BlobCache.UserAccount.InvalidateAll();
        }

        /// <summary>
        /// The Invalidate: drops the entries stored for type T, found through the list of their keys.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Invalidate<T>()
        {
            await _keysLock.WaitAsync();
            try
            {
                var keys = await GetCachedIfExists<HashSet<string>>(KeysOf<T>());
                // An entry that expires at once is one the cache no longer finds.
                foreach (var key in keys.Payload ?? new HashSet<string>())
                    await BlobCache.UserAccount.InsertObject(key, default(T), DateTimeOffset.Now);
                await BlobCache.UserAccount.InsertObject(KeysOf<T>(), new HashSet<string>());
            }
            finally
            {
                _keysLock.Release();
            }
        }

        /// <summary>
        /// The UpdateCached.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheKey">The cacheKey<see cref="string"/>.</param>
        /// <param name="data">The data<see cref="T"/>.</param>
        /// <param name="timeSpan">The timeSpan<see cref="TimeSpan"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task UpdateCached<T>(string cacheKey, T data, TimeSpan timeSpan)
        {
            // Expiry is absolute, counted from the time of the insert.
            await BlobCache.UserAccount.InsertObject(cacheKey, data, DateTimeOffset.Now.Add(timeSpan));

            await _keysLock.WaitAsync();
            try
            {
                var keys = (await GetCachedIfExists<HashSet<string>>(KeysOf<T>())).Payload ?? new HashSet<string>();
                if (keys.Add(cacheKey))
                    await BlobCache.UserAccount.InsertObject(KeysOf<T>(), keys);
            }
            finally
            {
                _keysLock.Release();
            }
        }

        private static string KeysOf<T>() => $"keys:{typeof(T).FullName}";
    }
}
