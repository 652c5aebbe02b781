/*
 * Refit interface for shares: saving posts a ShareInfo body and declares the Bearer header, while
 * reading one by its route id declares no Authorization header.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IShareApi
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/share/save")]
        [Headers("Authorization: Bearer")]
        Task<ShareInfo> Save([Body] ShareInfo shareInfo);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/share/{id}")]
        Task<ShareInfo> Get(string id);
    }
}
