/*
 * Creates a context menu provider for a menu type and item.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface IContextMenuProviderFactory
    {
        IContextMenuProvider CreateProvider(ContextMenuType menuType, object item);
    }
}
