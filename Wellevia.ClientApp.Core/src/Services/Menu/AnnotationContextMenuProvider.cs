/*
 * Supplies the annotation's context menu: an enabled share entry and an enabled delete-layer entry
 * that is flagged destructive.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class AnnotationContextMenuProvider : IContextMenuProvider
    {
        private static List<ContextMenuItem> _items;

        /// <summary>
        /// Each read builds a new list with new items, so a caller may change what it gets without
        /// affecting later reads.
        /// </summary>
        public List<ContextMenuItem> Items => CreateMenu();

        private static List<ContextMenuItem> CreateMenu()
        {
            return new List<ContextMenuItem>
            {
                new ContextMenuItem(ContextMenuItemType.Share, AppResource.Share, null, true),
                new ContextMenuItem(ContextMenuItemType.DeleteLayer, AppResource.Delete, null, true, isDestructive: true)
            };
        }
    }    
}
