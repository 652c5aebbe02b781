/*
 * Refit interface for the user's uploaded files, with every method declaring the Bearer
 * Authorization header. A file is made in two calls: CreateFile posts the metadata and returns a
 * UserFileRefModel, and UploadFileContent sends the content to a route keyed by the file's id.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IUploadApi
    {
        /// <summary>
        /// [Query] makes Refit flatten the PageViewModel's properties into the query string instead
        /// of a body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/uploads"), Headers("Authorization: Bearer")]
        Task<PagedResultModel<UserFileRefModel>> GetUserUploadsPaged([Query] PageViewModel pageViewModel, CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/uploads/{id}"), Headers("Authorization: Bearer")]
        Task<UserFileRefModel> GetUploadInfo(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/uploads/search/{userFileId}"), Headers("Authorization: Bearer")]
        Task<UserFileRefModel> SearchReferenced(string userFileId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/uploads"), Headers("Authorization: Bearer")]
        Task<UserFileRefModel> CreateFile(UserFileCreateModel userFileCreateModel);

        /// <summary>
        /// The HttpContent is sent as the request body as it stands, so the caller chooses its type
        /// and headers; the token can cancel a long upload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/uploads/{id}/file"), Headers("Authorization: Bearer")]
        Task<UserFileRefModel> UploadFileContent(string id, HttpContent content, CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/uploads/reference"), Headers("Authorization: Bearer")]
        Task<UserFileRefModel> Refer([Body] UserFileReferenceModel referenceModel);

        /// <summary>
        /// Delete and update both return object rather than a typed model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Delete("/v3/uploads/{id}"), Headers("Authorization: Bearer")]
        Task<object> RemoveUpload(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Put("/v3/uploads/{id}"), Headers("Authorization: Bearer")]
        Task<object> UpdateUserFilleAsync(string id, [Body] UserFileUpdateModel userFileUpdateModel, CancellationToken cancellationToken);
    }
}
