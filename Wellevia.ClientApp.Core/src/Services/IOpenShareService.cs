/*
 * Declares opening a shared annotation or upload from its share info, each answering with a bool.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IOpenShareService
    {
        Task<bool> OpenAnnotation(AnnotationShareInfo annotationShare);

        Task<bool> OpenUpload(UploadShareInfo uploadShare);
    }
}
