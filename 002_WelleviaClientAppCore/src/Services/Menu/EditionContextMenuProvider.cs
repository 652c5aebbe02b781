using System.Collections.Generic;
using MvvmCross;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Services.Library;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class EditionContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// The factory is static, so the services are resolved on first use of this type, and Mvx
        /// must already have them registered by then.
        /// </summary>
        private static readonly IContextMenuItemsFactory _factory = new ContextMenuItemsFactory(
            Mvx.Resolve<ILibraryService>(),
            Mvx.Resolve<IUserProfileManager>());

        private readonly IUISettingsAccessorService _uiSettings;

        public EditionContextMenuProvider(object paramater)
        {
            _uiSettings = Mvx.Resolve<IUISettingsAccessorService>();

            // The edition items come first; instrument items are added only when a parameter is
            // given, and they follow a divider.
            Items = _factory.CreateContextMenu(ContextMenuProviderType.Edition);
            if (paramater != null)
            {
                Items.Add(_factory.CreateContextMenutem(ContextMenuItemType.Divider));
                Items.AddRange(_factory.CreateContextMenu(ContextMenuProviderType.Instrument, paramater));
            }
        }

        public List<ContextMenuItem> Items { get; }
    }
}
