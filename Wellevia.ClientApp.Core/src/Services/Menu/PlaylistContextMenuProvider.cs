/*
 * Builds a playlist's menu from who owns it and whether it is shown as an item. Share is always
 * present. An owner's menu adds Delete playlist unless the playlist is shown as an item. Anyone
 * else's menu starts with a save-or-remove library entry that ContextMenuItemsFactory makes for
 * the link.
 */
using System.Collections.Generic;
using MvvmCross;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class PlaylistContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// Static, so each constructor call replaces the list for every instance, and Items on an
        /// earlier instance returns the latest one built.
        /// </summary>
        private static List<ContextMenuItem> _items;
        private readonly IContextMenuItemsFactory _factory;
        private readonly IUISettingsAccessorService _uiSettings;

        /// <summary>
        /// Neither link nor playlistContextMenuParam is stored here.
        /// </summary>
        public PlaylistContextMenuProvider(LinkModel link, PlaylistContextMenuParamModel playlistContextMenuParam)
        {
            _factory = new ContextMenuItemsFactory(Mvx.Resolve<ILibraryService>(), Mvx.Resolve<IUserProfileManager>());
            _uiSettings = Mvx.Resolve<IUISettingsAccessorService>();
            _items = CreateItems(link, playlistContextMenuParam);
        }

        /// <summary>
        /// GetItems is read on every access to Items.
        /// </summary>
        public List<ContextMenuItem> Items => GetItems;

        private List<ContextMenuItem> GetItems => _items;

        /// <summary>
        /// Anyone may share; the owner may delete the playlist, others follow it through the
        /// library.
        /// </summary>
        private List<ContextMenuItem> CreateItems(LinkModel link, PlaylistContextMenuParamModel param)
        {
            var items = new List<ContextMenuItem>
            {
                new ContextMenuItem(ContextMenuItemType.Share, AppResource.Share, null, true)
            };
            // A null param or IsOwner false takes the non-owner branch: [library entry, Share].
            // IsOwner true with IsPlaylistItem true leaves only Share.
            if (param?.IsOwner == true)
            {
                if (param.IsPlaylistItem == false)
                    items.Add(new ContextMenuItem(ContextMenuItemType.PlaylistDelete, AppResource.DeletePlaylist, null, true, isDestructive: true));
            }
            else
            {
                items.Insert(0, _factory.SaveOrRemoveFromLibraryMenuItem(link));
            }

            return items;
        }
    }  
}
