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

        public ContextMenuViewModel(LinkType linkType, ContextMenuType type = ContextMenuType.None, object param = null)
        {
            _linkType = linkType;
            var menu = new List<ContextMenuType>();
            switch (linkType)
            {
                case LinkType.Playlist:
                    {
                        // A playlist header request becomes the variant without delete, and any
                        // other playlist request adds the None entry.
                        menu.Add(type == ContextMenuType.PlaylistHeader
                            ? ContextMenuType.PlaylistHeaderWithoutDelete
                            : ContextMenuType.None);

                        break;
                    }
                case LinkType.Score:
                    {
                        // A score gets an entry only when it is a playlist score, and otherwise
                        // the menu stays empty.
                        if (type == ContextMenuType.PlaylistScore)
                        {
                            menu.Add(ContextMenuType.PlaylistScore);
                        }

                        break;
                    }
            }

            _commandsProvider = Mvx.Resolve<ICommandsProvider>();

            // Each ContextMenuType maps to one ContextMenuItem through the commands provider,
            // keeping the order of the list.
            MenuItems = menu.Select(_commandsProvider.GetCommand).ToList();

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
