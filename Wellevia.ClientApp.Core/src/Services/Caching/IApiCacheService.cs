/*
 * Contract for caching REST results: derive cache arguments from a Refit call expression, read and
 * write entries by key with a lifetime, and invalidate by type or entirely.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Refit;

namespace Wellevia.ClientApp.Core.Services.Caching
{
    public interface IApiCacheService
    {
        RestCacheArgs GetCacheArgsForRestMethod<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> restExpression);
        Task<CachedResult<T>> GetCachedIfExists<T>(string cacheKey);
        Task UpdateCached<T>(string cacheKey, T data, TimeSpan timespan);
        Task Invalidate<T>();
        Task Invalidate();
    }
}
