/*
 * Handles the delete choice for an upload in a playlist by removing the item's link from the
 * library. Every entry point funnels into the one object-typed ExecuteCommand, so an ItemContext
 * or a LinkModel arrives there too. Only a MusicItemViewModel can be deleted, and every other
 * choice reports true, not handled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Content;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    internal class PlaylistUploadItemCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// A null item fails the type test and returns true.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, object item)
        {
            switch (menuType)
            {
                case ContextMenuItemType.UploadFileDelete:
                    if (item is MusicItemViewModel itemViewModel)
                    {
                        // The upload leaves the library; false only after a successful removal, a
                        // failure or a non-MusicItemViewModel item returns true.
                        var removed = await Mvx.Resolve<ILibraryService>().Remove(new List<LinkModel> { itemViewModel.Model.Link });
                        return !removed;
                    }

                    return true;
                default:
                    return true;
            }
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommand(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommand(menuType, item);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => ExecuteCommand(menuType, item);
    }
}
