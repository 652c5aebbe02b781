/*
 * Declares an authorized Refit client for print requests: creating one, getting a preview token,
 * or reading a request's status.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Print;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPrintRequestApi
    {
        [Post("/v3/printrequests")]
        [Headers("Authorization: Bearer")]
        Task<PrintRequestResponse> Create(PrintRequestRequest request);

        /// <summary>
        /// Returns a plain string token for previewing the print of the given instrument version.
        /// </summary>
        [Get("/v3/printrequests/preview/{instrumentVersionId}")]
        [Headers("Authorization: Bearer")]
        Task<string> GetPrintPreviewToken(string instrumentVersionId);

        [Get("/v3/printrequests/{printRequestId}")]
        [Headers("Authorization: Bearer")]
        Task<PrintRequestResponse> GetStatus(string printRequestId);
    }
}
