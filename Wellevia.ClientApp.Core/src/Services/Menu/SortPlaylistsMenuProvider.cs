/*
 * Builds the playlist sort menu once, at construction: two sort items whose labels are looked up
 * in the app's resource strings.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class SortPlaylistsMenuProvider : ISortMenuProvider, IContextMenuProvider
    {
        public List<ContextMenuItem> Items { get; }

        public SortPlaylistsMenuProvider()
        {
            var resource = AppResource.ResourceManager;

            // Same title and recent choices as the music sort menu, in the same order, but with no
            // artist sort.
            Items = new List<ContextMenuItem>
            {
                new SortMenuItem(SortMenuItemType.TitleAscending, resource.GetString("Title_Ascending")),
                new SortMenuItem(SortMenuItemType.RecentFirst, resource.GetString("RecentFirst"))
            };
        }
    }
}
