using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;

using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

using PhoneNumbers;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Defines the <see cref="UploadFileDeleteCommand" />.
    /// </summary>
    public class UploadFileDeleteCommand
    {
        private readonly IDialogService _dialogService;
        private readonly IKdaItemDeleteService _kdaDelete;
        private readonly IUserScoreUploadService _userScoreUploadService;
        private readonly IPlatformInvoke<IUploadApi> _uploadPlatform;
        private readonly IMvxMessenger _messenger;
        private readonly IMvxLog _log;
        private readonly IInstrumentAnnotationDataStore _annoDataStore;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadFileDeleteCommand"/> class.
        /// </summary>
        /// <param name="dialogService">The dialogService<see cref="IDialogService"/>.</param>
        /// <param name="messenger">The messenger<see cref="IMvxMessenger"/>.</param>
        /// <param name="uploadPlatform">The uploadPlatform<see cref="IPlatformInvoke{IUploadApi}"/>.</param>
        /// <param name="kdadelete">The kdadelete<see cref="IKdaItemDeleteService"/>.</param>
        /// <param name="userScoreUploadService">The userScoreUploadService<see cref="IUserScoreUploadService"/>.</param>
        /// <param name="log">The log<see cref="IMvxLog"/>.</param>
        /// <param name="annotationDataStore">The annotationDataStore<see cref="IInstrumentAnnotationDataStore"/>.</param>
        public UploadFileDeleteCommand(IDialogService dialogService,
            IMvxMessenger messenger,
            IPlatformInvoke<IUploadApi> uploadPlatform,
            IKdaItemDeleteService kdadelete,
            IUserScoreUploadService userScoreUploadService,
            IMvxLog log,
            IInstrumentAnnotationDataStore annotationDataStore)
        {
            _dialogService = dialogService;
            _kdaDelete = kdadelete;
            _userScoreUploadService = userScoreUploadService;
            _uploadPlatform = uploadPlatform;
            _messenger = messenger;
            _log = log;
            _annoDataStore = annotationDataStore;
        }


        /// <summary>
        /// The Execute.
        /// </summary>
        /// <param name="userFileId">The userFileId<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> Execute(string userFileId)
        {
            // The file record is fetched before the dialog because its file name is shown as the
            // dialog's heading; a failure here means no prompt is ever shown.
            var userFile = await _uploadPlatform.Invoke(api => api.GetUploadInfo(userFileId));

            // Only an explicit cancel stops the deletion; any other dialog result, such as a
            // dismissal, falls through to the delete call.
            if (await ConfirmDelete(userFile) == false)
            {
                return false;
            }

            return await DeleteOnServer(userFileId);
        }

        /// <summary>
        /// Takes an untyped item so it can be bound directly from a list; anything that is not an
        /// UploadsInfoViewModel returns false without prompting.
        /// </summary>
        public async Task<bool> ExecuteForUploadInfo(object item)
        {
            var uploadsInfo = item as UploadsInfoViewModel;
            if (uploadsInfo == null)
            {
                return false;
            }

            var userFile = await _uploadPlatform.Invoke(api => api.GetUploadInfo(uploadsInfo.Id));

            if (await ConfirmDelete(userFile) == false)
            {
                return false;
            }

            // Local cleanup below runs only when the server delete succeeded, so a failed server
            // delete leaves annotations and local copies untouched.
            var res = await DeleteOnServer(uploadsInfo.Id);
            if (res)
            {
                await DeleteLocalCopies(uploadsInfo.Item?.UserFileId ?? uploadsInfo.Id);
            }

            return res;
        }


        /// <summary>
        /// The Execute.
        /// </summary>
        /// <param name="userFileRef">The userFileRef<see cref="UserFileRefModel"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> Execute(UserFileRefModel userFileRef)
        {
            var userFile = await _uploadPlatform.Invoke(api => api.GetUploadInfo(userFileRef.Id));

            // A missing record returns false before any dialog is shown.
            if (userFile == null)
            {
                return false;
            }

            if (await ConfirmDelete(userFile) == false)
            {
                return false;
            }

            // Unlike the other overloads, true is returned only when the server delete succeeded
            // and the local copy was handed to the delete service.
            if (await DeleteOnServer(userFileRef.Id))
            {
                return await DeleteLocalCopies(userFileRef.UserFileId);
            }
            return false;
        }

        /// <summary>
        /// Asks before deleting; false only when the user cancels.
        /// </summary>
        private async Task<bool> ConfirmDelete(UserFileRefModel userFile)
        {
            var result = await _dialogService.ShowAsync(
                userFile?.Title,
                AppResource.UploadFileDelete,
                AppResource.Delete,
                AppResource.Cancel);
            return result != false;
        }

        private async Task<bool> DeleteOnServer(string uploadId)
        {
            try
            {
                await _uploadPlatform.Invoke2(api => api.RemoveUpload(uploadId));
                _messenger.Publish(new UploadsChangedMessage(this, CRUDType.Delete, uploadId, null));
                return true;
            }
            catch (Exceptions.PlatformInvokeException ex)
            {
                _log?.Warn($"upload {uploadId} not deleted: {ex.Message}");
                await _dialogService.ShowError(AppResource.UploadFileRemoveFailed);
                return false;
            }
        }

        /// <summary>
        /// Removes the annotations stored for the upload and its offline copy.
        /// </summary>
        private async Task<bool> DeleteLocalCopies(string userFileId)
        {
            var documentAnnotations = await _annoDataStore.FindBy(userFileId);
            foreach (InstrumentAnnotationDto documentAnnotation in documentAnnotations ?? Enumerable.Empty<InstrumentAnnotationDto>())
            {
                await _annoDataStore.DeleteItemAsync(documentAnnotation);
            }

            return await _kdaDelete.DeleteInstrumentDatabase(userFileId);
        }
    }
}
