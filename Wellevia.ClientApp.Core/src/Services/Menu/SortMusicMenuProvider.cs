using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// Sort choices for the music list; menu order follows list order, title first, then the
    /// most recent and the artist sorts.
    /// </summary>
    public class SortMusicMenuProvider : ISortMenuProvider, IContextMenuProvider
    {
        public List<ContextMenuItem> Items { get; }

        public SortMusicMenuProvider()
        {
            var resource = AppResource.ResourceManager;
            // Labels come from the resource manager at construction, so they keep the culture
            // current when this provider is created.
            Items = new List<ContextMenuItem>
            {
                new SortMenuItem(SortMenuItemType.TitleAscending, resource.GetString("Title_Ascending")),
                new SortMenuItem(SortMenuItemType.RecentFirst, resource.GetString("RecentFirst")),
                new SortMenuItem(SortMenuItemType.ArtistAscending, resource.GetString("Artist_Ascending"))
            };
        }
    }
}
