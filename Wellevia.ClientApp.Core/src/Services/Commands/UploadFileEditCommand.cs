using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;

using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.User;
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

            // A null link or a link that matches no upload yields an empty result without
            // showing the popup.
            if (link == null)
            {
                return new CommandResult();
            }

            var uploadInfo = await GetUserFileRefModel(link);
            if (uploadInfo == null)
            {
                return new CommandResult();
            }

            var uploadViewModel = new UploadPopupViewModel
            {
                Title = uploadInfo.Title?.Trim(),
                Artist = uploadInfo.Artist,
                Instruments = uploadInfo.Instrument
            };

            // The typed values are used only when the popup is saved; cancel or dismissal leaves
            // the upload unchanged.
            var saved = await _dialogService.ShowPopup(uploadViewModel);
            if (saved && !string.IsNullOrWhiteSpace(uploadViewModel.Title))
            {
                var userFileUpdateModel = new UserFileUpdateModel
                {
                    Id = uploadInfo.Id,
                    Title = uploadViewModel.Title.Trim(),
                    Artist = uploadViewModel.Artist,
                    Instrument = uploadViewModel.Instruments
                };
                // The server is updated before the local item, so a failing update leaves the
                // stored item as it was.
                await _uploadPlatform.Invoke2(api => api.UpdateUserFilleAsync(uploadInfo.Id, userFileUpdateModel, CancellationToken.None));

                uploadInfo.Title = userFileUpdateModel.Title;
                uploadInfo.Artist = userFileUpdateModel.Artist;
                uploadInfo.Instrument = userFileUpdateModel.Instrument;

                if (selectedItem != null)
                {
                    selectedItem.Title = uploadInfo.Title;
                    await _kdaItemDataStore.AddOrUpdateItemAsync(selectedItem);
                }

                _messenger.Publish(new UploadsChangedMessage(this, CRUDType.Update, link.ResourceRef, uploadInfo.UserFileId));
            }

            return new CommandResult();
        }


        /// <summary>
        /// The GetUserFileRefModel.
        /// </summary>
        /// <param name="link">The link<see cref="LinkModel"/>.</param>
        /// <returns>The <see cref="Task{UserFileRefModel}"/>.</returns>
        private async Task<UserFileRefModel> GetUserFileRefModel(LinkModel link)
        {
            return await _uploadPlatform.Invoke(api => api.GetUploadInfo(link.ResourceRef));
        }
    }
}
