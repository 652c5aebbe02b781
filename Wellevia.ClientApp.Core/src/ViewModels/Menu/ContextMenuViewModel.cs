using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Menu;
using Wellevia.Platform.Contracts;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    /// <summary>
    /// Builds the context menu from the link type and the requested menu type, one entry per
    /// command.
    /// </summary>
    public class ContextMenuViewModel : BaseMenuViewModel
    {
        private readonly ICommandsProvider _commandsProvider;
        private readonly LinkType _linkType;
        private List<ContextMenuItem> _allMenuItems;
        private List<ContextMenuItem> _alwaysShownItems = new List<ContextMenuItem>();

        public ContextMenuViewModel(LinkType linkType = LinkType.Unknown, ContextMenuType type = ContextMenuType.None, object param = null)
        {
            _linkType = linkType;
            var menu = new List<ContextMenuType>();
            switch (linkType)
            {
                case LinkType.Playlist:
                    {
                        // An owned playlist request keeps the variant without delete, another's
                        // playlist its save entry, and any other playlist request adds the None entry.
                        menu.Add(type == ContextMenuType.PlaylistAsItemOwned || type == ContextMenuType.PlaylistAsItem
                            ? type
                            : ContextMenuType.None);

                        break;
                    }
                case LinkType.Edition:
                    {
                        // An edition gets the entries of a playlist upload item or of an
                        // edition, and otherwise the menu stays empty.
                        if (type == ContextMenuType.PlaylistUploadItem)
                        {
                            menu.Add(ContextMenuType.PlaylistUploadItem);
                        }
                        else if (type == ContextMenuType.Edition)
                        {
                            menu.Add(ContextMenuType.Edition);
                        }

                        break;
                    }
                case LinkType.Uploads:
                case LinkType.Instrument:
                    {
                        // A part, stored or not, gets the entries of the requested menu.
                        menu.Add(type);

                        break;
                    }
            }

            _commandsProvider = Mvx.Resolve<ICommandsProviderFactory>().CreateProvider(type, param);

            // Each ContextMenuType maps to one ContextMenuItem through the commands provider,
            // keeping the order of the list.
            MenuItems = menu.SelectMany(x => Mvx.Resolve<IContextMenuProviderFactory>().CreateProvider(x, param).Items).ToList();

            // The MenuItems setter already subscribes each item, so every item ends up with two
            // CompletionSource handlers.
            MenuItems.ForEach(SubscribeMenuItem);
            // A picked entry runs its own work, else its command for the item the menu was opened for.
            MenuItems.ForEach(x => x.OkCommand = new MvxAsyncCommand(() => x.PrimillerSelectorFunc?.Invoke() ?? _commandsProvider.ExecuteEx(x.MenuType, param)));
            _allMenuItems = MenuItems;
        }

        /// <summary>
        /// The save entry of an item's menu, once the item has looked it up.
        /// </summary>
        public ContextMenuItem AddItem { get; set; }

        public ContextMenuItem RemoveItem { get; set; }

        public ContextMenuItem ShowLessMenuItem { get; set; }

        /// <summary>
        /// Entries without a visibility selector are shown whatever the item's state.
        /// </summary>
        public void ShowAlwaysMenuItems()
        {
            _alwaysShownItems = _allMenuItems.Where(x => x.VisibleSelectorFunc == null).ToList();
        }

        /// <summary>
        /// Shows, in menu order, the always-shown entries and those whose selector says visible now.
        /// </summary>
        public void ReloadMenuItems()
        {
            MenuItems = _allMenuItems.Where(x => _alwaysShownItems.Contains(x) || (x.VisibleSelectorFunc?.Invoke() ?? false)).ToList();
        }

        private void PrepareMenu()
        {

        }

        private void SubscribeMenuItem(ContextMenuItem x)
        {
            x.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ContextMenuItem.CompletionSource))
                {
                    var key = $"{nameof(ContextMenuItem.CompletionSource)}_{x.Title}";
                    Set(key, x.CompletionSource, false);
                }
            };
        }
    }
}
