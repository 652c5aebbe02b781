/*
 * Declares an authorized Refit client that returns score page content as raw HttpContent. It reads
 * instrument pages, user instrument pages or user-uploaded pages.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IScoreApi
    {
        /// <summary>
        /// pageQuality isn't in the route, so Refit sends it as a query parameter.
        /// </summary>
        [Get("/v3/instrument/{id}/page/{pageId}")]
        [Headers("Authorization: Bearer")]
        Task<HttpContent> InstrumentPage(string id, string pageId, int pageQuality);

        [Get("/v3/user/uploads/{id}/page/{pageId}")]
        [Headers("Authorization: Bearer")]
        Task<HttpContent> UserInstrumentPage(string id, string pageId);

        [Get("/v3/uploads/{id}/pages/{pageId}")]
        [Headers("Authorization: Bearer")]
        Task<HttpContent> UserUploadedPage(string id, string pageId);
    }
}
