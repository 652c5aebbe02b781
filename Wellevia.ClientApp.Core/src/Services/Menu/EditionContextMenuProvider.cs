/*
 * Builds an edition's menu from four entries: add to playlist, print all parts, share and go to
 * artist. When a part is passed, a divider follows, then the part's own entries. Each of the
 * part's entries gets a delegate that runs it through a new InstrumentCommandsProvider.
 */
using System.Collections.Generic;
using MvvmCross;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class EditionContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// This field is initialised once for the type, and that step resolves the library and
        /// profile services from the container. Both services must therefore be registered before
        /// the type is first used.
        /// </summary>
        private static readonly IContextMenuItemsFactory _factory = new ContextMenuItemsFactory(
            Mvx.Resolve<ILibraryService>(),
            Mvx.Resolve<IUserProfileManager>());

        private readonly IUISettingsAccessorService _uiSettings;

        public EditionContextMenuProvider(object paramater)
        {
            _uiSettings = Mvx.Resolve<IUISettingsAccessorService>();

            Items = new List<ContextMenuItem>
            {
                _factory.AddToPlaylistMenuItem(),
                new ContextMenuItem(ContextMenuItemType.PrintAllParts, AppResource.PrintAllParts, null, true),
                new ContextMenuItem(ContextMenuItemType.Share, AppResource.Share, null, true),
                new ContextMenuItem(ContextMenuItemType.GoToArtist, AppResource.GoToArtist, null, true)
            };
            // Without a part, the menu holds only the four edition entries.
            if (paramater != null)
            {
                // The divider is untitled and disabled, and it separates the edition's entries
                // from the part's.
                Items.Add(new ContextMenuItem(ContextMenuItemType.Divider, string.Empty, null, false));
                // If the parameter is not a LinkModel, the part provider receives null.
                var partItems = new InstrumentContextMenuProvider(paramater as LinkModel).Items;
                // The part's entries run for the part; the menu's own provider runs the edition's.
                partItems.ForEach(x => x.PrimillerSelectorFunc = () => new InstrumentCommandsProvider(paramater).ExecuteEx(x.MenuType, paramater));
                Items.AddRange(partItems);
            }
        }

        public List<ContextMenuItem> Items { get; }
    }
}
