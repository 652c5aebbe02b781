/*
 * Builds the list of personal library menu entries, each holding a localized title, a tab type and
 * an async command that navigates to that tab's screen. A registered user gets six server-side
 * tabs followed by Offline; anyone else gets only Offline. Entries whose area the UI settings mark
 * as Hidden are then removed. The Library, Playlists and Artists commands pass the signed-in
 * user's id in their navigation link.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.ClientApp.Core.Models.Settings;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Core.Services.Settings;

namespace Wellevia.ClientApp.Core.Services.MyLibrary
{
    /// <summary>
    /// Builds the personal library menu entries from the user profile and UI settings.
    /// </summary>
    public class MyLibraryMenuItemProvider : IMyLibraryMenuItemProvider
    {
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IUserProfileManager _userProfileManager;
        /// <summary>
        /// Settings are read each time the list is built, so a changed setting shows up the next
        /// time the menu is requested.
        /// </summary>
        private readonly IUISettingsAccessorService _uiSettingsAccessorService;

        /// <summary>
        /// These constructors keep NoInlining, as every member in these services does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyLibraryMenuItemProvider(
            IMvxNavigationService mvxNavigationService,
            IUserProfileManager userProfileManager,
            IUISettingsAccessorService uiSettingsAccessorService)
        {
            _mvxNavigationService = mvxNavigationService;
            _userProfileManager = userProfileManager;
            _uiSettingsAccessorService = uiSettingsAccessorService;
        }

        /// <summary>
        /// A guest has only what is stored on this device; a registered user also gets the tabs
        /// that live on the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<MyLibraryMenuItem> GetMyLibraryMenuItems(bool isUserRegistered)
        {
            // A new list is built on every call, so the caller can change it without affecting
            // later calls.
            var items = new List<MyLibraryMenuItem>();
            if (isUserRegistered)
            {
                // The order of these Add calls is the order in which the menu shows its entries.
                items.Add(CreateItem("RecentlyPlayed", UserTabType.Activity, () => _mvxNavigationService.Navigate<RecentlyItemsViewModel>()));
                // UserId is read inside the lambda, so it is taken when the command runs, not when
                // the menu is built. If no profile is loaded at that moment, a null id goes into
                // the link.
                items.Add(CreateItem("Library", UserTabType.Library, () => _mvxNavigationService.Navigate<LibraryMusicViewModel, NavLink>(new LibraryMusicNavLink(UserId, LinkType.User, Localization.Default.GetText("Library")))));
                items.Add(CreateItem("Playlists", UserTabType.Playlist, () => _mvxNavigationService.Navigate<LibraryPlaylistsViewModel, NavLink>(new LibraryPlaylistsNavLink(UserId, LinkType.User, Localization.Default.GetText("Playlists")))));
                items.Add(CreateItem("Artists", UserTabType.Artists, () => _mvxNavigationService.Navigate<LibraryArtistsViewModel, NavLink>(new LibraryArtistsNavLink(UserId, LinkType.User, Localization.Default.GetText("Artists")))));
                items.Add(CreateItem("YourUploads", UserTabType.Uploads, () => _mvxNavigationService.Navigate<UserUploadsViewModel>()));
                items.Add(CreateItem("Annotations", UserTabType.Annotations, () => _mvxNavigationService.Navigate<UserAnnotationsViewModel>()));
            }

            // For a guest the list holds only this entry. If the Offline setting is Hidden, the
            // guest gets an empty list.
            items.Add(CreateItem("Offline", UserTabType.Offline, () => _mvxNavigationService.Navigate<UserOfflineViewModel>()));

            // Areas that the CMS settings hide are left out of the menu.
            items.RemoveAll(item => IsHidden(item.TabType));
            return items;
        }

        /// <summary>
        /// Only Library, Playlist, Uploads and Offline have a UI setting. Any other tab, such as
        /// Artists or Annotations, reaches the default case and is never hidden.
        /// </summary>
        private bool IsHidden(UserTabType tabType)
        {
            UISettingType settingType;
            switch (tabType)
            {
                case UserTabType.Library:
                    settingType = UISettingType.Library;
                    break;
                case UserTabType.Playlist:
                    settingType = UISettingType.Playlist;
                    break;
                case UserTabType.Uploads:
                    settingType = UISettingType.Uploads;
                    break;
                case UserTabType.Offline:
                    settingType = UISettingType.Offline;
                    break;
                default:
                    return false;
            }

            // Only the exact Hidden value removes an entry; any other setting value keeps it in
            // the menu.
            return _uiSettingsAccessorService.GetSettingValue(settingType) == UISettingValue.Hidden;
        }

        private static MyLibraryMenuItem CreateItem(string nameKey, UserTabType tabType, System.Func<System.Threading.Tasks.Task> navigate)
        {
            // The title is localized once, when the entry is created, so a later language change
            // does not affect entries that already exist.
            return new MyLibraryMenuItem(Localization.Default.GetText(nameKey), tabType, new MvxAsyncCommand(navigate));
        }

        /// <summary>
        /// The user's own library is keyed by the signed-in user's id.
        /// </summary>
        private string UserId => _userProfileManager.Profile?.UserId;
    }
}
