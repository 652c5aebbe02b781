/*
 * Declares page access to a document by id: a page count, one stream per page number, and a
 * synchronous Cleanup.
 */
using System.IO;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IPdfRasterizeService
    {
        Task<Stream> GetDocumentPageStream(string documentId, int pageNumber);

        Task<int> GetPageCount(string documentId);

        void Cleanup();
    }
}
