using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// Sort choices for the music list; menu order follows list order, alphabetical first, then the
    /// four descending sorts.
    /// </summary>
    public class SortMusicMenuProvider : ISortMenuProvider, IContextMenuProvider
    {
        public List<ContextMenuItem> Items { get; }

        public SortMusicMenuProvider()
        {
            var resource = Strings.ResourceManager;
            // Labels come from the resource manager at construction, so they keep the culture
            // current when this provider is created.
            Items = new List<ContextMenuItem>
            {
                new ContextMenuItem(resource.GetString("Alphabetically"), ContextMenuItemType.AlphabeticallySortContent),
                new ContextMenuItem(resource.GetString("DateDownloadedDescending"), ContextMenuItemType.SortMusicByLatest),
                new ContextMenuItem(resource.GetString("DateTakenDescending"), ContextMenuItemType.SortMusicByPhotoDateTaken),
                new ContextMenuItem(resource.GetString("FileSizeDescending"), ContextMenuItemType.SortMusicByFileSize),
                new ContextMenuItem(resource.GetString("HighRating"), ContextMenuItemType.SortMusicByHighRanking)
            };
        }
    }
}
