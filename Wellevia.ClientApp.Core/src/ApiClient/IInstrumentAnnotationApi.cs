/*
 * Declares one authorized GET that returns share info for the annotation whose id is in the path.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{

    public interface IInstrumentAnnotationApi
    {
        [Get("/v3/instrumentannotation/share/{id}")]
        [Headers("Authorization: Bearer")]
        Task<AnnotationShareInfoModel> GetAnnotationShareInfo(string id);
    }
}
