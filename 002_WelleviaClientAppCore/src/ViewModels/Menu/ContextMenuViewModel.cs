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

        public ContextMenuViewModel(LinkType linkType = LinkType.Unknown, ContextMenuType type = ContextMenuType.None, object param = null)
        {
            _linkType = linkType;
            var menu = new List<ContextMenuType>();
            switch (linkType)
            {
                case LinkType.Playlist:
                    {
                        // An owned playlist request becomes the variant without delete, and any
                        // other playlist request adds the None entry.
                        menu.Add(type == ContextMenuType.PlaylistAsItemOwned
                            ? ContextMenuType.PlaylistAsItem
                            : ContextMenuType.None);

                        break;
                    }
                case LinkType.Edition:
                    {
                        // An edition gets an entry only when it is a playlist upload item, and
                        // otherwise the menu stays empty.
                        if (type == ContextMenuType.PlaylistUploadItem)
                        {
                            menu.Add(ContextMenuType.PlaylistUploadItem);
                        }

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
