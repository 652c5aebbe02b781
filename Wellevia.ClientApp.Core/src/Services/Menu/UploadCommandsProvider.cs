using System;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Content;
using Plugin.Settings.Abstractions;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class UploadCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// Returns true only when this provider handled the choice; false lets the caller try
        /// another provider.
        /// </summary>
        public async Task<bool> ExecuteCommandAsync(ContextMenuItemType item, LinkModel link)
        {
            switch (item)
            {
                case ContextMenuItemType.UploadMore:
                    // The upload request finishes before true is returned, so the caller sees
                    // completion rather than a pending task.
                    await RequestUploadClicked();
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// No choice is handled for an item context; this overload always returns false.
        /// </summary>
        public async Task<bool> ExecuteCommandAsync(ContextMenuItemType menuType, ItemContext item)
        {
            switch (menuType)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// For untyped items: but for an upload's edit or delete, or Upload a file, false, so callers must fall
        /// through to other providers.
        /// </summary>
        public async Task<bool> ExecuteCommandAsync(ContextMenuItemType menuType, object item)
        {
            switch (menuType)
            {
                // An upload of the list is renamed in the upload popup (its stored item too, so the viewer shows the new title), or deleted once confirmed.
                case ContextMenuItemType.UploadFileEdit when item is ViewModels.UploadsInfoViewModel upload:
                    await ((UploadFileEditCommand)MvvmCross.Mvx.IoCProvider.IoCConstruct(typeof(UploadFileEditCommand)))
                        .Execute(new LinkModel { LinkType = Wellevia.Shared.LinkType.Uploads, ResourceRef = upload.Id },
                            await MvvmCross.Mvx.IoCProvider.Resolve<IKdaItemDataStore>().GetItemAsync(upload.Id));
                    return true;
                case ContextMenuItemType.UploadFileDelete:
                    return await ((UploadFileDeleteCommand)MvvmCross.Mvx.IoCProvider.IoCConstruct(typeof(UploadFileDeleteCommand))).ExecuteForUploadInfo(item);
                // Upload a file starts an upload, whichever row's menu offers it.
                case ContextMenuItemType.UploadMore:
                    return await ExecuteCommandAsync(menuType, item as LinkModel);

                default:
                    return false;
            }
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommandAsync(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommandAsync(menuType, item);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => ExecuteCommandAsync(menuType, item);

        /// <summary>
        /// Picks a file and uploads it; ends once the upload is queued. The lists of uploads are told
        /// of each file made, as the list's own upload button adds it.
        /// </summary>
        private async Task RequestUploadClicked()
        {
            await MvvmCross.Mvx.Resolve<IUploadService>().UploadPieceOfMusic(file => MvvmCross.Mvx.Resolve<IMvxMessenger>().Publish(new UploadsChangedMessage(this, CRUDType.Create, file.Id, file.UserFileId)), null);
        }
    }
}
