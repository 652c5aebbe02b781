/*
 * A Refit client for two annotation conversion endpoints. A GET asks whether a document has
 * pending annotations, and a POST imports them as a string. Both requests declare an Authorization
 * Bearer header.
 */
using Refit;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer.Api
{
    public interface IAnnotationSyncApi
    {
        [Get("/v4/syncAnnotations/conversion/pending/v2/{resourceType}/{documentId}")]
        [Headers("Authorization: Bearer")]
        Task<bool> CheckForPendingAnnotations(string resourceType, string documentId);

        [Post("/v4/syncAnnotations/conversion/import/v2/{resourceType}/{documentId}")]
        [Headers("Authorization: Bearer")]
        Task<string> ImportAnnotations(string resourceType, string documentId);
    }
}
