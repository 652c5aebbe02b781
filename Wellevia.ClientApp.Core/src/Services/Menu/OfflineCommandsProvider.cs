/*
 * Plays the link behind a menu choice through ICommandService's Play command. The ExecuteEx
 * overloads reduce their argument to a link. An ItemContext becomes its Link. An object stays
 * itself when it is a LinkModel, becomes its Link when it is an ItemContext, and otherwise becomes
 * null, which is passed to the command as is.
 */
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
        /// The menu type is ignored; every command plays the link and returns false, whatever the
        /// result.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType item, LinkModel link)
        {
            var command = Mvx.Resolve<ICommandService>();
            var result = await command.ExecuteAsync<CommandResult>(CommandTitle.Play, link);

            return false;
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommand(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommand(menuType, item?.Link);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => ExecuteCommand(menuType, item as LinkModel ?? (item as ItemContext)?.Link);
    }
}
