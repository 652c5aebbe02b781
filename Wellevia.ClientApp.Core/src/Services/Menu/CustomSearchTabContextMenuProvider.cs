/*
 * Supplies the search tab's menu: saving the current filter as a new preset and viewing the user's
 * preset lists. Both entries are always enabled.
 */
using Wellevia.ClientApp.Core.ViewModels.Menu;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ViewModels.Search;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class CustomSearchTabContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// The list is built once for the type and shared by every instance, so a change to it or
        /// to its items shows in all of these menus.
        /// </summary>
        private static readonly List<ContextMenuItem> _items = Create();
        
        public List<ContextMenuItem> Items => _items;

        private static List<ContextMenuItem> Create()
        {
            return new List<ContextMenuItem>
            {
                new ContextMenuItem(ContextMenuItemType.SaveNewFilterPreset, AppResource.FilterContext_SaveNewPreset, null, true),
                new ContextMenuItem(ContextMenuItemType.ViewFilterPresetList, AppResource.FilterContext_ViewMyPresetLists, null, true)
            };
        }
    }
}
