using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IUploadService
    {
        /// <summary>
        /// The first callback receives the created file reference and the second receives an
        /// identifier once the file upload is queued; the returned int reports the upload outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<int> UploadPieceOfMusic(Action<UserFileRefModel> onApiFileCreated, Action<string> onFileUploadQueued);

        /// <summary>
        /// Uploads one picked document from its content, named after the file; the summary dialog
        /// and the removal of the picked copy in the folder follow when asked for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserFileRefModel> UploadDocument(string fileName, string folder, byte[] content, bool showSummary, bool deletePickedFile);

        /// <summary>
        /// The Refer and Search methods resolve a user file to a reference, and GetOrReferUserFile
        /// looks one up first and creates it only if it is not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserFileRefModel> GetUploadInfo(string userFileRefId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UploadReferenceResult> Refer(UserFileReferenceModel referenceModel);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserFileRefModel> SearchReferenced(string userFileId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserFileRefModel> UpdateLocalUploadState(string storeItemId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<UserFileRefModel> GetOrReferUserFile(string ownerUserRef, string userFileId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task NavigateToUpload(string userFileId);
    }
}
