/*
 * Runs the profile tab's menu choices by executing the MvvmCross command passed as the item for
 * edit profile, settings, support or sign-out. All three public entry points forward to the single
 * object-typed method, so a LinkModel or ItemContext argument goes through the same command check.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    internal class UserProfileTabCommandsProvider : ICommandsProvider
    {
        public async Task<bool> ExecuteCommandAsync(ContextMenuItemType menuType, object item)
        {
            switch (menuType)
            {
                case ContextMenuItemType.EditProfile:
                case ContextMenuItemType.Settings:
                case ContextMenuItemType.Support:
                case ContextMenuItemType.Logout:
                {
                    // The item must be the tab's MvvmCross command for the entry, runnable now;
                    // otherwise nothing runs and false tells the caller it was not handled.
                    if (item is IMvxCommand command && command.CanExecute())
                    {
                        // Both CanExecute and Execute are called with no parameter; the method
                        // never awaits, so the returned task is already complete.
                        command.Execute();
                        return true;
                    }

                    return false;
                }

                // Every other choice returns false so the caller can try another provider.
                default:
                    return false;
            }
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommandAsync(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommandAsync(menuType, item);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => ExecuteCommandAsync(menuType, item);
    }
}
