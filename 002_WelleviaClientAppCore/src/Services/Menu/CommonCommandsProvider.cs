using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Enumerations;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class CommonCommandsProvider : ICommandsProvider
    {
        /// <summary>
        /// Returns false when the action ran and true when the type is not one of the three handled
        /// here, so a subclass can chain on true.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType itemType, LinkModel link)
        {
            var command = Mvx.Resolve<ICommandService>();

            switch (itemType)
            {
                case ContextMenuItemType.AddSelectedToQueue:
                    // The command results are kept in locals but never inspected, so a failed
                    // command still returns false.
                    var resultSelectAdd = await command.ExecuteAsync<CommandResult>(CommandTitle.PlayMulti, link, new PlayCommandOptions() { TrackPlayType = TrackPlayType.AddSelectedTracksToQueue() });
                    break;

                case ContextMenuItemType.AddAllToQueue:
                    var resultAllAdd = await command.ExecuteAsync<CommandResult>(CommandTitle.PlayMulti, link, new PlayCommandOptions() { TrackPlayType = TrackPlayType.AddAllTracksToQueue() });
                    break;

                case ContextMenuItemType.PlayNow:
                    var resultPlayNow = await command.ExecuteAsync<CommandResult>(CommandTitle.Play, link);
                    break;

                default:
                
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only SavedItemModel items are handled; any other item returns true without resolving a
        /// command.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, ItemContext item)
        {
            var command = Mvx.Resolve<ICommandService>();

            switch (item.Item)
            {
                case SavedItemModel savedItem:
                    // PlayNow plays the single link; every other type goes to PlayMulti, with
                    // menuType passed on through TrackPlayType to pick the play mode.
                    CommandResult resultPlay = await command.ExecuteAsync<CommandResult>(menuType == ContextMenuItemType.PlayNow ? CommandTitle.Play : CommandTitle.PlayMulti,
                        savedItem.OriginalLink,
                        new PlayCommandOptions() { TrackPlayType = new TrackPlayType(menuType) },
                        source: savedItem.Source
                    );
                    return false;
            }
            return true;
        }
    }
}
