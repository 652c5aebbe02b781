/*
 * Creates a command provider for a menu type, with an optional parameter defaulting to null.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface ICommandsProviderFactory
    {
        ICommandsProvider CreateProvider(ContextMenuType menuType, object param = null);
    }
}
