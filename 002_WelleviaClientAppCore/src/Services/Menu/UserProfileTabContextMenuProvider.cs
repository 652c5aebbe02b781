using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    internal class UserProfileTabContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// The menu may end up empty when play-collected is hidden.
        /// </summary>
        public UserProfileTabContextMenuProvider(MyLibraryContextMenuParamModel paramModel)
        {
            var resource = Strings.ResourceManager;
            Items = new List<ContextMenuItem>();

            // Hiding drops the entry entirely, while Excluded below keeps it in the list with that
            // flag set.
            if (paramModel.IsPlayCollectedHidden == false)
            {
                var playCollected = new ContextMenuItem(resource.GetString("PlayCollected"), ContextMenuItemType.PlayCollected)
                {
                    Checkable = false,
                    Excluded = paramModel.IsMusicPlaylistHidden,
                    ItemContext = paramModel.HasSelectedMusicPlaylists ? null : paramModel.MusicPlaylistWebLinkModel
                };

                Items.Add(playCollected);
            }
        }

        public List<ContextMenuItem> Items { get; }
    }
}
