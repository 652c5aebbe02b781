/*
 * Declares the Refit client for preset symbols: fetching one by id or a page of featured ones.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPresetSymbolsApi
    {
        [Get("/v3/presetsymbols/{id}")]
        Task<PresetSymbolModel> Get(string id);

        /// <summary>
        /// [Query] flattens the PageViewModel's properties into the query string, next to the ulong
        /// timestamp.
        /// </summary>
        [Get("/v3/presetsymbols/featured")]
        Task<PagedResultModel<PresetSymbolModel>> GetFeaturedPaged(
            [Query] PageViewModel pageViewModel, [Query] ulong lastUpdateDateUnixTimeStamp);
    }
}
