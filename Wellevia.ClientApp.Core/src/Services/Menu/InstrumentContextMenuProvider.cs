/*
 * Builds an instrument part's menu with a ContextMenuItemsFactory backed by the library service
 * and user profile manager, resolved through Mvx. Mvx must have both registered before
 * construction. The list is rebuilt on each read, so changes such as the actions
 * EditionContextMenuProvider sets apply only to the copy it read.
 */
using System.Collections.Generic;
using MvvmCross;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class InstrumentContextMenuProvider : IContextMenuProvider
    {
        private static List<ContextMenuItem> _items;
        private readonly IContextMenuItemsFactory _factory;
        private readonly IUISettingsAccessorService _uiSettings;

        /// <summary>
        /// The link argument is not stored, and a new factory is built for each instance.
        /// </summary>
        public InstrumentContextMenuProvider(LinkModel link)
        {
            _factory = new ContextMenuItemsFactory(
             Mvx.Resolve<ILibraryService>(),
             Mvx.Resolve<IUserProfileManager>());
            _uiSettings = Mvx.Resolve<IUISettingsAccessorService>();
        }

        /// <summary>
        /// GetDefaultMenu runs on every read of Items.
        /// </summary>
        public List<ContextMenuItem> Items => GetDefaultMenu();

        /// <summary>
        /// Entries appear as add to playlist, print, then store offline. The factory makes the
        /// first two and the third is built here.
        /// </summary>
        private List<ContextMenuItem> GetDefaultMenu()
        {
            return new List<ContextMenuItem>
            {
                _factory.AddToPlaylistMenuItem(),
                _factory.PrintMenuItem(null),
                new ContextMenuItem(ContextMenuItemType.StoreItemOffline, AppResource.StoreOffline, null, true)
            };
        }
    }
}
