/*
 * Refit interface that fetches a tutorial area, with the area, platform and app version all placed
 * in the route.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.Platform.Contracts;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface ITutorialApi
    {
        /// <summary>
        /// Of the three route values only platform lacks ApiCacheKey; the token has a default, so
        /// callers may leave it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)][Get("/v3/tutorials/{tutorialAreaRef}/platform/{platform}/appVersion/{appVersion}"), ApiCache(43200)]
        Task<TutorialAreaModel> GetByArea([ApiCacheKey] string tutorialAreaRef, TutorialPlatform platform, [ApiCacheKey] string appVersion, CancellationToken cancellationToken = default(CancellationToken));
    }
}
