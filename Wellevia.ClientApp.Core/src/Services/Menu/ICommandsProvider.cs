/*
 * Executes a context menu command against a target, reporting success as a flag.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface ICommandsProvider
    {
        Task<bool> Execute(ContextMenuItemType item, LinkModel id);
        Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item);
        /// <summary>
        /// Overload resolution picks the ItemContext version only when the argument's static type
        /// is ItemContext; other objects come here.
        /// </summary>
        Task<bool> ExecuteEx(ContextMenuItemType menuType, object item);
    }
}
