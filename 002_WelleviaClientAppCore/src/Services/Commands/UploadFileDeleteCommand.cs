using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts.App;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Connect;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Incident;

using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using Wellevia.Shared.Messages;
using Wellevia.Shared.Interfaces;
using Wellevia.ClientApp.Core.Services.Navigation;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Messages.Download;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.UserFile;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Resources;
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
            var userFile = await _uploadPlatform.Invoke(api => api.GetById(userFileId));

            var result = await _dialogService.DisplayAlertWithPreparation(
                userFile.FileName,
                LocalizedText.Book_Delete_UploadConfirmationPrompt_Title,
                ""
                , LocalizedText.Book_Delete_Prepare_Description
                 , LocalizedText.Book_Delete_UploadConfirmationPrompt_Message
                 , LocalizedText.Label_Cancel
                 , LocalizedText.Label_Delete);

            // Only an explicit cancel stops the deletion; any other dialog result, such as a
            // dismissal, falls through to the delete call.
            switch (result)
            {
                case ConfirmActionResult.NegativeAction:
                    return false;
            }

            // The server reports success by returning exactly 1; any other count is treated as a
            // failed delete.
            return 1 == await _uploadPlatform.Invoke(api => api.Delete(userFileId));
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

            var userFile = await _uploadPlatform.Invoke(api => api.GetById(uploadsInfo.UploadId));

            var result = await _dialogService.DisplayAlertWithPreparation(
                userFile.FileName,
                LocalizedText.Book_Delete_UploadConfirmationPrompt_Title,
                ""
                , LocalizedText.Book_Delete_Prepare_Description
                 , LocalizedText.Book_Delete_UploadConfirmationPrompt_Message
                 , LocalizedText.Label_Cancel
                 , LocalizedText.Label_Delete);

            switch (result)
            {
                case ConfirmActionResult.NegativeAction:
                    return false;
            }

            // Local cleanup below runs only when the server delete returned 1, so a failed server
            // delete leaves annotations and local copies untouched.
            var res = 1 == await _uploadPlatform.Invoke(api => api.Delete(uploadsInfo.UploadId));
            if (res)
            {
                // Assumes RenownedIds has at least one entry; the first id is the document whose
                // annotations are removed.
                await _annoDataStore.DeleteByDocumentIdAsync(uploadsInfo.RenownedIds[0]);
                long totalFileSize = 0;
                // The size is recomputed after the delete, so it counts whatever annotation data
                // is still stored for that document plus the upload's own bytes.
                IEnumerable<InstrumentAnnotationDto> documentAnnotations = await _annoDataStore.GetByDocumentIdAsync(uploadsInfo.RenownedIds[0]);
                foreach (InstrumentAnnotationDto documentAnnotation in documentAnnotations)
                {
                    if (documentAnnotation.Data != null)
                    {
                        totalFileSize += documentAnnotation.Data.LongCount();
                    }
                }

                // A missing byte count adds 0, so the size text reflects annotations only, e.g.
                // 2048 annotation bytes and null Bytes gives 2048.
                totalFileSize += userFile.Bytes == null ? 0 : userFile.Bytes.Value;
                uploadsInfo.Size = Utils.Utils.GetBytesReadable(totalFileSize);

                // Only the first local file reference and its first document are removed; further
                // references are left as they are.
                var userUpload = await _userScoreUploadService.GetUserFileRefsByIdAsync(uploadsInfo.UploadId);
                var userUploadCount = userUpload.Count();
                if (userUploadCount > 0)
                {
                    var docId = userUpload.First().DocumentId;
                    var UserUploadScores = await _userScoreUploadService.GetUserDocumentsByIdAsync(docId);
                    if (UserUploadScores.Count() > 0)
                    {
                        var data = UserUploadScores.First().GetData();
                        await _kdaDelete.Execute(new KdaItemRefModel(data, docId));
                    }
                }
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
            var userFile = await _uploadPlatform.Invoke(api => api.GetById(userFileRef.UserFileId));

            // A missing record returns false before any dialog is shown.
            if (userFile == null)
            {
                return false;
            }

            var result = await _dialogService.DisplayAlert(
                userFile.FileName,
                LocalizedText.Book_Delete_UploadConfirmationPrompt_Title,
                LocalizedText.Book_Delete_UploadConfirmationPrompt_Message,
                LocalizedText.Label_Cancel, LocalizedText.Label_Delete);

            switch (result)
            {
                case ConfirmActionResult.NegativeAction:
                    return false;
            }

            // Unlike the other overloads, true is returned only when the server delete succeeded
            // and a local document was found and handed to the delete service.
            int deleteResult = await _uploadPlatform.Invoke(api => api.Delete(userFileRef.UserFileId));

            if (deleteResult == 1)
            {
                var userUpload = await _userScoreUploadService.GetUserFileRefsByIdAsync(userFileRef.UserFileId);

                var userUploadCount = userUpload.Count();
                if (userUploadCount > 0)
                {
                    var docId = userUpload.First().DocumentId;

                    var UserUploadScores = await _userScoreUploadService.GetUserDocumentsByIdAsync(docId);

                    if (UserUploadScores.Count() > 0)
                    {
                        var data = UserUploadScores.First().GetData();
                        _ = await _kdaDelete.Execute(new KdaItemRefModel(data, docId));

                        // The delete service's own result is discarded, so true here does not
                        // depend on whether the local removal succeeded.
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
