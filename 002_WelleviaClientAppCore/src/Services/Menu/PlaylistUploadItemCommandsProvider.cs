using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    internal class PlaylistUploadItemCommandsProvider : ICommandsProvider
    {
        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, object item)
        {
            var command = Mvx.Resolve<ICommandService>();

            switch (menuType)
            {
                case ContextMenuItemType.RemoveUploadedFile:
                    if (item is MusicItemViewModel itemViewModel)
                    {
                        // The item code goes in as a bare argument, while the playlist removal
                        // wraps it in ContentInfo.
                        var result = await command.ExecuteAsync<CommandResult>(CommandTitle.RemoveUploadedFile, itemViewModel.Model.BaseParentLink, itemViewModel.Model.ItemCode);
                        // Returns false only after a successful removal; a failure or a
                        // non-MusicItemViewModel item returns true.
                        return result.Status == CommandStatus.Success;
                    }

                    return true;
                default:
                    return true;
            }
        }
    }
}
