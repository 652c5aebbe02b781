/*
 * Supplies an empty menu. Each instance builds its own list, so an entry added to one instance's
 * Items does not reach another.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    internal class PlaylistUploadItemContextMenuProvider : IContextMenuProvider
    {
        public PlaylistUploadItemContextMenuProvider()
        {
            Items = new List<ContextMenuItem>()
            {
            };
        }

        public List<ContextMenuItem> Items { get; }
    }
}
