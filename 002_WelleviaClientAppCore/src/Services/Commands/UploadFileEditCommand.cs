using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts.App;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;

using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using Wellevia.ClientApp.Core.Services.Navigation;
using Wellevia.ClientApp.Core.Messages.User;
using Wellevia.ClientApp.Core.Messages.Download;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Resources;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Defines the <see cref="UploadFileEditCommand" />.
    /// </summary>
    public class UploadFileEditCommand
    {
        private readonly IDialogService _dialogService;
        private readonly IKdaItemDataStore _kdaItemDataStore;
        private readonly IPlatformInvoke<IUploadApi> _uploadPlatform;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadFileEditCommand"/> class.
        /// </summary>
        /// <param name="dialogService">The dialogService<see cref="IDialogService"/>.</param>
        /// <param name="kdaItemDataStore">The kdaItemDataStore<see cref="IKdaItemDataStore"/>.</param>
        /// <param name="uploadPlatform">The uploadPlatform<see cref="IPlatformInvoke{IUploadApi}"/>.</param>
        /// <param name="messenger">The messenger<see cref="IMvxMessenger"/>.</param>
        public UploadFileEditCommand(IDialogService dialogService,
            IKdaItemDataStore kdaItemDataStore,
            IPlatformInvoke<IUploadApi> uploadPlatform,
            IMvxMessenger messenger)
        {
            _dialogService = dialogService;
            _kdaItemDataStore = kdaItemDataStore;
            _uploadPlatform = uploadPlatform;
            _messenger = messenger;
        }


        /// <summary>
        /// The Execute.
        /// </summary>
        /// <param name="link">The link<see cref="LinkModel"/>.</param>
        /// <param name="selectedItem">The selectedItem<see cref="KdaStoreItem"/>.</param>
        /// <returns>The <see cref="Task{CommandResult}"/>.</returns>
        public async Task<CommandResult> Execute(LinkModel link, KdaStoreItem selectedItem)
        {

            // A null link or a link whose label matches no upload yields EmptyResult without
            // showing the popup.
            if (link == null)
            {
                return CommandResult.EmptyResult;
            }

            var uploadInfo = await GetUserFileRefModel(link);
            if (uploadInfo == null)
            {
                return CommandResult.EmptyResult;
            }

            var popupResult = await _dialogService.DisplayAlertWithCustomLayout(
                uploadInfo.FileNameWithoutExtension.Trim(), 
                LocalizedText.Score_Edit_DialogTitle,
                LocalizedText.Score_Edit_DialogDescription, 
                LocalizedText.Label_Cancel, 
                LocalizedText.Label_Save,
                ViewModelLocator.UploadPopup, 
                _uploadPlatform,
                _messenger
            );

            // The popup is expected to be backed by UploadPopupViewModel; any other view model
            // ends the command with EmptyResult.
            var uploadViewModel = popupResult.ViewModel as UploadPopupViewModel;
            if (uploadViewModel == null)
            {
                return CommandResult.EmptyResult;
            }

            // The typed title is used only on the positive action; cancel or dismissal leaves the
            // name unchanged.
            var changedTitle = popupResult.DialogResult == ConfirmActionResult.PositiveAction ? uploadViewModel.TitleText : null;
            if (popupResult.DialogResult != ConfirmActionResult.Dismissed && changedTitle != null)
            {
                // The extension is kept from the stored file type, e.g. title "Etude" with type
                // "pdf" becomes "Etude.pdf".
                uploadInfo.FileName = changedTitle + "." + uploadInfo.FileType;

                var userFileUpdateModel = new UserFileUpdateModel(uploadInfo);
                // The server is updated before the local item, so a failing update leaves the
                // stored item as it was.
                await _uploadPlatform.Invoke(api => api.Update(userFileUpdateModel));

                // The renamed upload is added to the item's upload list with this item's id as its
                // only RenownedIds entry, which the delete path later reads at index 0.
                selectedItem.UploadInfo.AddRange<UserFileRefModel, UploadsInfoViewModel>(
                    new List<UserFileRefModel> { uploadInfo },
                    x => new UploadsInfoViewModel() { FileName = x.FileNameWithoutExtension, Url = x.FileName, UploadId = x.UserFileId, Size = x.Bytes?.ToString(), RenownedIds = new List<string>() { selectedItem.Id } }
                );

                await _kdaItemDataStore.UpdateAsync(selectedItem);
            }

            return new CommandResult
            {
                DialogResult = popupResult.DialogResult,
                UploadedFile = uploadInfo
            };
        }


        /// <summary>
        /// The GetUserFileRefModel.
        /// </summary>
        /// <param name="link">The link<see cref="LinkModel"/>.</param>
        /// <returns>The <see cref="Task{UserFileRefModel}"/>.</returns>
        private async Task<UserFileRefModel> GetUserFileRefModel(LinkModel link)
        {
            var fileRefs = await _uploadPlatform.Invoke(api => api.GetUploads());
            // Matches by exact file name against the link label, so a renamed file or two uploads
            // sharing a name pick the first match or none.
            var uploadedFile = fileRefs.FirstOrDefault(x => x.FileName == link.Label); 
            return uploadedFile;
        }
    }
}
