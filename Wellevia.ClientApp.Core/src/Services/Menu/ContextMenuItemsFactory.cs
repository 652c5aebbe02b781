/*
 * Builds menu entries that several context menus reuse. The save-to-library and add-to-playlist
 * entries are enabled only for a registered user. The library check runs in the background and is
 * not awaited, so the save/remove entry may change after it has been returned.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.Services.Settings;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class ContextMenuItemsFactory : IContextMenuItemsFactory
    {
        private readonly ILibraryService _libraryService;
        private readonly IUserProfileManager _userProfileManager;

        public ContextMenuItemsFactory(ILibraryService libraryService, IUserProfileManager userProfileManager)
        {
            _libraryService = libraryService;
            _userProfileManager = userProfileManager;
        }

        /// <summary>
        /// Starts as save; once the library answers that the item is already there, the entry turns
        /// into remove: at once when the library is loaded, so the menu shows the entry it holds.
        /// </summary>
        public ContextMenuItem SaveOrRemoveFromLibraryMenuItem(LinkModel link)
        {
            // The enabled state comes from registration here, and the library check never changes
            // it.
            var item = new ContextMenuItem(ContextMenuItemType.SaveToLibrary, AppResource.SaveToLibrary, null, _userProfileManager.IsRegistered);
            // A null link skips the check, so the entry stays as save.
            if (link != null)
            {
                // ExecuteSynchronously runs the update on the thread that completes the check,
                // with no extra scheduling.
                _libraryService.CheckIsInLibrary(link).ContinueWith(t =>
                {
                    // A faulted or cancelled check, or a false result, leaves the save entry as it
                    // is.
                    if (t.Status == TaskStatus.RanToCompletion && t.Result)
                    {
                        item.MenuType = ContextMenuItemType.RemoveFromLibrary;
                        item.Title = AppResource.RemoveFromLibrary;
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
            }

            return item;
        }

        public ContextMenuItem AddToPlaylistMenuItem()
        {
            return new ContextMenuItem(ContextMenuItemType.AddToPlaylist, AppResource.AddToPlaylist, null, _userProfileManager.IsRegistered);
        }

        /// <summary>
        /// isPrintable alone decides whether the entry is enabled, and it defaults to true.
        /// </summary>
        public ContextMenuItem PrintMenuItem(LinkModel link, bool isPrintable = true)
        {
            return new ContextMenuItem(ContextMenuItemType.Print, AppResource.Print, null, isPrintable);
        }
    }
}
