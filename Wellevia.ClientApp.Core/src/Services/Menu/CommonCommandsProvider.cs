using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class CommonCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// Returns false when the action ran and true when the type is not handled here, so a
        /// subclass can chain on true.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType itemType, LinkModel link)
        {
            switch (itemType)
            {
                case ContextMenuItemType.StoreItemOffline:
                    ((StoreItemOfflineCommand)Mvx.IoCProvider.IoCConstruct(typeof(StoreItemOfflineCommand))).OnEvent(link);
                    break;

                case ContextMenuItemType.DownloadedItemDelete:
                    await new DeleteDownloadedItemCommand().Execute(link);
                    break;

                case ContextMenuItemType.AddToPlaylist:
                    // The item goes into the playlist the user picks in the popup.
                    var addToPlaylist = (ViewModels.Playlist.AddToPlaylistPopupViewModel)Mvx.IoCProvider.IoCConstruct(typeof(ViewModels.Playlist.AddToPlaylistPopupViewModel));
                    addToPlaylist.Link = link;
                    addToPlaylist.Prepare(null);
                    await Mvx.IoCProvider.Resolve<IDialogService>().ShowPopup(addToPlaylist);
                    break;

                case ContextMenuItemType.Share:
                    await ((ShareCommand)Mvx.IoCProvider.IoCConstruct(typeof(ShareCommand))).ShareAnnotation(link);
                    break;

                case ContextMenuItemType.Print:
                    await ((InstrumentPrintCommand)Mvx.IoCProvider.IoCConstruct(typeof(InstrumentPrintCommand))).Execute(link);
                    break;

                case ContextMenuItemType.GoToArtist:
                    await ((GoToArtistCommand)Mvx.IoCProvider.IoCConstruct(typeof(GoToArtistCommand))).Execute(link);
                    break;

                default:
                
                    return true;
            }

            return false;
        }

        /// <summary>
        /// No item context is handled here; true lets the caller go on.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, ItemContext item)
        {
            return true;
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommand(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommand(menuType, item);

        /// <summary>
        /// An untyped item is run as the link or context it holds; anything else is not handled.
        /// </summary>
        public virtual Task<bool> ExecuteEx(ContextMenuItemType menuType, object item)
        {
            switch (item)
            {
                case LinkModel link:
                    return ExecuteCommand(menuType, link);
                case ItemContext context:
                    return ExecuteCommand(menuType, context);
                default:
                    return Task.FromResult(true);
            }
        }
    }
}
