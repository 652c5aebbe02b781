/*
 * Builds the profile tab's menu from the caller's account flags. Settings and support are added
 * unconditionally, edit profile needs a registered account that is not an auto profile, and logout
 * needs a registered account.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    internal class UserProfileTabContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// Settings and support are always listed.
        /// </summary>
        public UserProfileTabContextMenuProvider(MyLibraryContextMenuParamModel paramModel)
        {
            var resource = AppResource.ResourceManager;
            // Entries are appended in the order edit profile, settings, support, logout, skipping
            // any whose condition fails; paramModel must not be null since its flags are read
            // directly.
            Items = new List<ContextMenuItem>();

            // Profile and sign-out entries need an account; settings and support are always there.
            if (paramModel.IsRegistered && paramModel.IsAutoProfile == false)
                Items.Add(new ContextMenuItem(resource.GetString("ContextMenu_EditUserProfile"), ContextMenuItemType.EditProfile));
            Items.Add(new ContextMenuItem(resource.GetString("ContextMenu_Settings"), ContextMenuItemType.Settings));
            Items.Add(new ContextMenuItem(resource.GetString("ContextMenu_Support"), ContextMenuItemType.Support));
            // Example: a registered auto profile gets settings, support, logout; an unregistered
            // user gets only settings and support.
            if (paramModel.IsRegistered)
                Items.Add(new ContextMenuItem(resource.GetString("Logout"), ContextMenuItemType.Logout));
        }

        public List<ContextMenuItem> Items { get; }
    }
}
