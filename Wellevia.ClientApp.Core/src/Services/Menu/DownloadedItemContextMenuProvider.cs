/*
 * Supplies a downloaded item's context menu, which holds one enabled delete entry flagged as
 * destructive.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class DownloadedItemContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// One list is shared across all instances, so a change made through Items reaches every
        /// menu that uses this provider.
        /// </summary>
        private static List<ContextMenuItem> _items = Create();

        public List<ContextMenuItem> Items => _items;

        private static List<ContextMenuItem> Create()
        {
            return new List<ContextMenuItem>
            {
                new ContextMenuItem(ContextMenuItemType.DownloadedItemDelete, AppResource.Delete, null, true, isDestructive: true)
            };
        }
    }
}
