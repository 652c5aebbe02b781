/*
 * Lists two sort choices for artists, ascending by artist and most recent first. Their titles are
 * looked up by key in the app's resource manager rather than through typed resource properties.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class SortArtistsMenuProvider : ISortMenuProvider, IContextMenuProvider
    {
        /// <summary>
        /// GetMenu runs on every read of Items.
        /// </summary>
        public List<ContextMenuItem> Items => GetMenu();

        private List<ContextMenuItem> GetMenu()
        {
            // GetString returns null for a key the resources lack, so the entry would get a null
            // title.
            var resource = AppResource.ResourceManager;
            return new List<ContextMenuItem>
            {
                new SortMenuItem(SortMenuItemType.ArtistAscending, resource.GetString("Artist_Ascending")),
                new SortMenuItem(SortMenuItemType.RecentFirst, resource.GetString("RecentFirst"))
            };
        }
    } 
}
