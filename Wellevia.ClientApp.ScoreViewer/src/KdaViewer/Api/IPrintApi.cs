using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace KdaViewer.Api {
    public partial interface IPrintApi {
        /// <summary>
        /// The print token is sent in the "print.token" header next to the bearer token.
        /// </summary>
        [Post("/v3/print/{pageId}")]
        [Headers("Authorization: Bearer")]
        Task<HttpContent> GetPageToPrint(string pageId, [Header("print.token")] string printToken);

        /// <summary>
        /// Ends the print request of the token, so no more pages are given for it.
        /// </summary>
        [Delete("/v3/print")]
        [Headers("Authorization: Bearer")]
        Task<HttpContent> SupersedePrintRequest([Header("print.token")] string printToken);
    }
}
