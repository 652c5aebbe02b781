using System;
using System.Collections.Generic;
using System.Reactive.Linq;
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
        /// Initializes a new instance of the <see cref="ApiCacheService"/> class.
        /// </summary>
        public ApiCacheService()
        {
            // Must be set before BlobCache is first used, since Akavache uses the application name
            // to place its cache storage.
            BlobCache.ApplicationName = AppServiceEndpoints.ServiceQualifier;
        }

        /// <summary>
        /// The PopCachedItemAsync.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheKey">The cacheKey<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{CachedResult{T}}"/>.</returns>
        public async Task<CachedResult<T>> PopCachedItemAsync<T>(string cacheKey)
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
        /// The ClearAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task ClearAsync()
        {
            // Clears every entry in the per-user cache, not only API responses.
            await BlobCache.UserAccount.InvalidateAll();
        }

        /// <summary>
        /// The PushCachedItemAsync.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheKey">The cacheKey<see cref="string"/>.</param>
        /// <param name="data">The data<see cref="T"/>.</param>
        /// <param name="timeSpan">The timeSpan<see cref="TimeSpan"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task PushCachedItemAsync<T>(string cacheKey, T data, TimeSpan timeSpan)
        {
            // Expiry is absolute, counted from the time of the insert.
            await BlobCache.UserAccount.InsertObject(cacheKey, data, DateTimeOffset.Now.Add(timeSpan));
        }
    }
}
