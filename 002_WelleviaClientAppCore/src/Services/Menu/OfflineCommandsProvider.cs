using System;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class OfflineCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// No offline item action is run here; true means the type was not handled.
        /// </summary>
        public Task<bool> ExecuteCommand(ContextMenuItemType item, LinkModel link)
        {
            return Task.FromResult(true);
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommand(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommand(menuType, item?.Link);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => ExecuteCommand(menuType, item as LinkModel ?? (item as ItemContext)?.Link);
    }
}
