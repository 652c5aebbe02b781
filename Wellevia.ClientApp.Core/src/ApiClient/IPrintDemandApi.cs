/*
 * Declares an authorized Refit client for print demands: reading one by id, finding one that
 * matches a link, or creating one by POST.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Print;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPrintDemandApi
    {
        [Get("/v3/printDemands/{printDemandId}")]
        [Headers("Authorization: Bearer")]
        Task<PrintDemandModel> GetById(string printDemandId);

        /// <summary>
        /// [Query] puts the LinkModel's fields into the query string.
        /// </summary>
        [Get("/v3/printDemands/link")]
        [Headers("Authorization: Bearer")]
        Task<PrintDemandModel> GetByLink([Query] LinkModel linkModel);   

        [Post("/v3/printDemands")]
        [Headers("Authorization: Bearer")]
        Task<PrintDemandModel> Create(PrintDemandModel model); 
    }
}
