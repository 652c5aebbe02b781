/*
 * Creates a sort menu provider for a sort menu type.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface ISortMenuProviderFactory
    {
        ISortMenuProvider CreateProvider(SortMenuType menuType);
    }
}
