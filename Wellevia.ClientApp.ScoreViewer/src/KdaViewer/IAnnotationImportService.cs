using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    public interface IAnnotationImportService
    {
        /// <summary>
        /// Asks annotations api to process pending annotations
        /// </summary>
        /// <param name="source">Current document source</param>
        /// <param name="documentId">instrument id, or upload id (not version id)</param>
        Task<bool> CheckPendingAnnotationsForDocument(ScoreSourceType source, string documentId);

        /// <summary>
        /// Shows optional toast.
        /// </summary>
        Task<bool> ShowInformativeToast();

        /// <summary>
        /// Imports annotations from shared users in the cloud
        /// </summary>
        Task ImportAnnotationsForDocument(ScoreSourceType source, string documentId);
    }
}
