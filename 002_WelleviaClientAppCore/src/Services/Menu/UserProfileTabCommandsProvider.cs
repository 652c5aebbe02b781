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
                case ContextMenuItemType.PlayCollected:
                {
                    // The item must be an MvvmCross command that can run now; otherwise nothing
                    // runs and false tells the caller it was not handled.
                    if (item is IMvxCommand command && command.CanExecute())
                    {
                        command.Execute();
                        return true;
                    }

                    return false;
                }

                default:
                    return false;
            }
        }
    }
}
