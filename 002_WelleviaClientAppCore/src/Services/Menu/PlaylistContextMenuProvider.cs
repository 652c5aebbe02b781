using System.Collections.Generic;
using MvvmCross;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Library;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class PlaylistContextMenuProvider : IContextMenuProvider
    {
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
        }

        /// <summary>
        /// GetItems is read on every access to Items.
        /// </summary>
        public List<ContextMenuItem> Items => GetItems;
    }  
}
