using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// No Authorization header is declared, so this call is sent without a user token.
    /// </summary>
    public interface IStoreApi
    {
        /// <summary>
        /// Gets the publisher token.
        /// </summary>
        /// <returns>The publisher token.</returns>
        [MethodImpl(MethodImplOptions.NoInlining), Get("/v3/store/publishertoken")]
        Task<string> GetPublisherToken();
    }
}
