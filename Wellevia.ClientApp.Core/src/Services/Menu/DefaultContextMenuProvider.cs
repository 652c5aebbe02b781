/*
 * Supplies an empty menu. Its one static list is shared by every instance, so an entry added
 * through Items appears for all instances.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class DefaultContextMenuProvider : IContextMenuProvider
    {
        private static List<ContextMenuItem> _items = new List<ContextMenuItem>()
        {
        };

        public List<ContextMenuItem> Items => _items;
    }
}
