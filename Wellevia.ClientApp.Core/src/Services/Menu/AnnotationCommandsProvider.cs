/*
 * Answers the annotation menu's commands without running any action, reporting true for every
 * choice and item. ExecuteEx with an object passes it on only as an ItemContext cast, so any other
 * object arrives as null, which ExecuteCommand ignores.
 */
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class AnnotationCommandsProvider : ICommandsProvider
    {
        public AnnotationCommandsProvider()
        {
        }

        /// <summary>
        /// No annotation action is run here; true means the type was not handled.
        /// </summary>
        public Task<bool> ExecuteCommand(ContextMenuItemType menuType, ItemContext item)
        {
            return Task.FromResult(true);
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => Task.FromResult(true);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommand(menuType, item);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => ExecuteCommand(menuType, item as ItemContext);
    }
}
