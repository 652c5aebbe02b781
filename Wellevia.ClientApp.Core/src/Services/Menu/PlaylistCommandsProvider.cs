/*
 * Carries out playlist menu choices: deleting through the playlist API, sharing, and following or
 * unfollowing through ILibraryService. False means the choice ran; for delete, follow and unfollow
 * it also means the call succeeded. True means it failed or was not handled here. Ownership is
 * fixed at construction and gates only deletion. ExecuteEx sends a LinkModel to the link overload
 * and anything else to the ItemContext overload, which passes on only PlaylistDelete.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public partial class PlaylistCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// Set only by the constructor; while false, PlaylistDelete always returns true.
        /// </summary>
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
            var playlistApi = Mvx.Resolve<IPlatformInvoke<IPlaylistApi>>();

            switch (itemType)
            {
                case ContextMenuItemType.PlaylistDelete:
                    // Only an owner can delete the playlist.
                    if (!UserIsPlaylistOwner || link == null)
                        return true;
                    // The playlist is identified by the link's ResourceRef, and the call cannot be
                    // cancelled.
                    var result = await playlistApi.Invoke2(api => api.Delete(link.ResourceRef, CancellationToken.None));
                    // Returns false, so the caller stops, only when the delete succeeded; on any
                    // failure it returns true.
                    return !result;
                case ContextMenuItemType.Share:
                    await ((ShareCommand)Mvx.IoCProvider.IoCConstruct(typeof(ShareCommand))).ShareAnnotation(link);
                    return false;
                // A playlist is kept in the library by following it, as its row's library button does.
                case ContextMenuItemType.SaveToLibrary:
                    // Example: FollowPlaylist returning true gives false, so the save counts as
                    // done.
                    return !await Mvx.Resolve<ILibraryService>().FollowPlaylist(link);
                case ContextMenuItemType.RemoveFromLibrary:
                    return !await Mvx.Resolve<ILibraryService>().UnfollowPlaylist(link);
                default:
                    return true;
            }
        }

        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, ItemContext item)
        {
            switch (menuType)
            {
                case ContextMenuItemType.PlaylistDelete:
                    // A null item gives a null link, which the owner check turns into true.
                    return await ExecuteCommand(menuType, item?.Link);
                default:
                    return true;
            }
        }

        public Task<bool> Execute(ContextMenuItemType item, LinkModel id) => ExecuteCommand(item, id);

        public Task<bool> ExecuteEx(ContextMenuItemType menuType, ItemContext item) => ExecuteCommand(menuType, item);

        /// <summary>
        /// A LinkModel can share and follow. Anything else is cast to ItemContext, becoming null
        /// when it is not one, and can then only delete.
        /// </summary>
        public Task<bool> ExecuteEx(ContextMenuItemType menuType, object item) => item is LinkModel link ? ExecuteCommand(menuType, link) : ExecuteCommand(menuType, item as ItemContext);
    }
}
