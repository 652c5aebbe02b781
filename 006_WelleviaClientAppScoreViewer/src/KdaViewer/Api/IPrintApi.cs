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
    }
}
