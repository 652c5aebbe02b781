using System;
using System.IO;
using AppKit;
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The You tab: the profile edited from the toolbar's Edit in its header, with a new picture,
    /// and the settings screen from the tab's menu, typed and clicked through the views. The You
    /// screen opens at any moment: right after the profile's save, Discover and You clicked in the
    /// same pass of the main loop, the screen comes and the main thread stays free.
    /// </summary>
    public class ProfileTests
    {
        [Fact]
        public void EditedProfileAndPictureAreSavedAfterAnEmptyNameIsRefused()
        {
            using var app = new MacApp();
            app.SignIn();
            var window = app.Window;
            var you = app.OpenYou();
            var header = app.Part<ProfileHeader>(app.Screen, "_profileHeader");

            Assert.False(app.Read(() => window.BtnEdit.Hidden));
            app.Click(window.BtnEdit);
            app.WaitUntil(() => you.IsEditMode, "the profile's edit");
            var name = app.Part<NSTextField>(header, "lblEditName");
            var save = app.Part<ViewWithCommand>(header, "viewCommandSave");
            var message = app.Part<NSTextField>(header, "lblValidationName");
            app.Type(name, "");
            Assert.Equal("Please enter your name.", app.Read(() => message.StringValue));
            Assert.False(app.Read(() => save.Enabled));
            // A description typed under the empty name leaves the save off.
            var description = app.Part<NSTextField>(header, "lblEditDescription");
            app.Type(description, "Violinist");
            Assert.False(app.Read(() => save.Enabled));

            app.Type(name, "Anna  Weber ");
            app.Type(description, "Violinist and violist in a community orchestra.");
            var picture = Path.Combine(Path.GetTempPath(), $"avatar-{Guid.NewGuid():N}.png");
            File.WriteAllBytes(picture, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 });
            NSSavePanel.NextChoice = NSUrl.FromFilename(picture);
            app.Click(app.Part<NSView>(header, "viewCommandChangeProfileImage"));
            app.WaitUntil(() => you.UserAvatar == Convert.ToBase64String(File.ReadAllBytes(picture)), "the chosen picture");
            app.Click(save);

            app.WaitUntil(() => !you.IsEditMode, "the saved profile");
            var profile = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile;
            Assert.Equal(("Anna", "Weber", "Violinist and violist in a community orchestra."), (profile.FirstName, profile.LastName, profile.Description));
            Assert.False(string.IsNullOrEmpty(profile.Cover));
            // The header shows the saved description.
            var shownDescription = app.Part<NSTextField>(header, "lblProfileDescription");
            Assert.Equal("Violinist and violist in a community orchestra.", app.Read(() => shownDescription.StringValue));

            // The settings screen, from the tab's menu.
            app.Click(window.BtnContextMenu);
            app.Pick("Settings");
            app.WaitForViewModel<SettingsViewModel>();
            var title = app.Part<NSTextField>(app.Screen, "titleLabel");
            Assert.Equal("SETTINGS", app.Read(() => title.StringValue));

            you = app.OpenYou();
            app.Click(window.BtnEdit);
            app.WaitUntil(() => you.IsEditMode, "the profile's edit again");
            header = app.Part<ProfileHeader>(app.Screen, "_profileHeader");
            app.Type(app.Part<NSTextField>(header, "lblEditName"), "Anna Berg");
            save = app.Part<ViewWithCommand>(header, "viewCommandSave");
            app.OnMainThread(() =>
            {
                save.MouseDown(null);
                window.BtnTabDiscover.PerformClick(null);
                window.BtnTabYou.PerformClick(null);
            });
            var again = app.WaitForViewModel<MyLibraryViewModel>();
            app.WaitUntil(() => again.IsRegistered && !again.IsEditMode, "the You screen's profile");
            var profiles = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            app.WaitUntil(() => profiles.Profile?.LastName == "Berg", "the saved name");
        }
    }
}
