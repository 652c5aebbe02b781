using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// Given by CommandsProviderFactory for menu types without commands: it runs nothing, so every
    /// call returns true and the caller keeps handling the choice.
    /// </summary>
    public class NotSupportedCommandsProvider : ICommandsProvider
    {
        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => Task.FromResult(true);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => Task.FromResult(true);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => Task.FromResult(true);
    }
}
