/*
 * Supplies a cached item's context menu, which holds a single enabled save entry.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class CachedItemContextMenuProvider : IContextMenuProvider
    {
        public CachedItemContextMenuProvider()
        {
            // The list is built once per instance, so every read of Items on that instance returns
            // the same list and items.
            Items = Create();
        }

        public List<ContextMenuItem> Items { get; }

        private static List<ContextMenuItem> Create()
        {
            return new List<ContextMenuItem>
            {
                new ContextMenuItem(ContextMenuItemType.CachedItemSave, AppResource.Save, null, true)
            };
        }
    }
}
