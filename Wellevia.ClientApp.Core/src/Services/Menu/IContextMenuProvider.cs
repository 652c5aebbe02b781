/*
 * Exposes the items of a context menu as a list.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public interface IContextMenuProvider
    {
        List<ContextMenuItem> Items { get; }
    }
}
