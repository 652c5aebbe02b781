/*
 * Gives the parsed pages of a local upload by id, and one page's body as HttpContent; the page
 * number passes as a string.
 */
using KdaViewer.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Implemented in iOS platform specific
    /// </summary>
    public interface ILocalUploadDataSource
    {
        Task<IList<PageModel>> GetLocalParsedPages(string id);
        Task<HttpContent> LocalParsedPage(string instrumentId, string pageNumber);
        void Cleanup();
    }
}
