using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Core.Services.Permission;
using Wellevia.Platform.Contracts.Permissions;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class PlaylistCommandsProvider : ICommandsProvider
    {
        public bool UserIsPlaylistOwner { get; private set; }

        /// <summary>
        /// The parameterless constructor gives a provider that treats the user as not the playlist
        /// owner.
        /// </summary>
        public PlaylistCommandsProvider() : this(false)
        { }

        public PlaylistCommandsProvider(bool isOwner) : base()
        {
            UserIsPlaylistOwner = isOwner;
        }

       
        public async Task<bool> ExecuteCommand(ContextMenuItemType itemType, LinkModel link)
        {
            var command = Mvx.Resolve<ICommandService>();

            switch (itemType)
            {
                case ContextMenuItemType.DeletePlaylist:
                    var deletePlaylistLinkModel = GetPlaylistLinkModel(link);
                    var result = await command.ExecuteAsync<CommandResult>(CommandTitle.DeletePlaylist, deletePlaylistLinkModel);
                    // Returns false, so the caller stops, only when the delete succeeded and the
                    // target is not MyProfile; on any failure it returns true.
                    return result.Status == CommandStatus.Success && result.TargetViewName != GeneralTabs.MyProfile;
                default:
                    return true;
            }
        }

        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, ItemContext item)
        {
            var command = Mvx.Resolve<ICommandService>();

            switch (menuType)
            {
                case ContextMenuItemType.RemoveFromPlaylist:
                    // Removal only runs when the context is a PlaylistMusicListItemViewModel; any
                    // other context returns true without sending a command.
                    if (item is PlaylistMusicListItemViewModel itemViewModel)
                    {
                        var result = await command.ExecuteAsync<CommandResult>(CommandTitle.RemoveFromPlaylist, itemViewModel.Model.BaseParentLink, new ContentInfo(itemViewModel.Model.ItemCode));
                        // A failed removal gives true, so the caller goes on handling the command.
                        return result.Status == CommandStatus.Success;
                    }
                    return true;
                default:
                    return true;
            }
        }
    }
}
