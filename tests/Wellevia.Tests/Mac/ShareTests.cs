using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Sharing: a playlist shared from its page's menu gives a link; another user who opens that
    /// link accepts the share and sees the playlist in the music shared with them.
    /// </summary>
    public class ShareTests
    {
        [Fact]
        public void PlaylistSharedFromItsMenuIsAcceptedFromTheLinkAndListed()
        {
            string link;
            using (var app = new MacApp())
            {
                app.SignIn();
                // The first menu after the start, on a playlist in her library: its entry reads
                // Remove, the work it runs, once the library is read.
                AppLinkTests.Open(app, "wellevia://playlist/pl-baroque");
                app.WaitUntil(() => !app.Window.BtnContextMenu.Hidden && app.CurrentViewModel is PlaylistViewModel, "the menu button");
                app.Click(app.Window.BtnContextMenu);
                app.WaitForViewModel<ContextMenuViewModel>();
                var entries = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => ((NSTextField)entries.GetView(0, 0, false)).StringValue == "Remove from library", "the library's entry");
                Assert.Equal(new[] { "Remove from library", "Share" }, app.MenuEntries());
                app.Pick("Share");

                AppLinkTests.Open(app, "wellevia://playlist/pl-anna-chamber");
                var playlist = app.WaitForViewModel<PlaylistViewModel>();
                app.WaitUntil(() => playlist.PlaylistModel?.Title == "Chamber evenings", "the playlist");
                app.WaitUntil(() => !app.Window.BtnContextMenu.Hidden, "the menu button");
                var before = NSSharingServicePicker.LastShown;
                app.Click(app.Window.BtnContextMenu);
                // The user's own playlist is not saved to her library: its menu only shares.
                Assert.Equal(new[] { "Share" }, app.MenuEntries());
                app.Pick("Share");
                var picker = app.WaitFor(() => NSSharingServicePicker.LastShown != before ? NSSharingServicePicker.LastShown : null, "the share menu");
                link = picker.Items[0].ToString();
                Assert.StartsWith("https://www.musicscores.example/share?ref=", link);
            }

            using (var app = new MacApp())
            {
                app.SignIn("ben@example.com", "piano456");
                // A link to no share shows the invalid link's message.
                AppLinkTests.Open(app, "https://www.musicscores.example/share?ref=no-such-share");
                app.WaitUntil(() => app.Log.Contains("Dialog \"Error\": Invalid share link"), "the invalid link's message");
                AppLinkTests.Open(app, link);
                var shared = app.WaitForViewModel<SharedMusicViewModel>();
                app.WaitUntil(() => shared.Items.OfType<ContentItemViewModel>().Any(i => i.Title == "Chamber evenings"), "the shared playlist");
                var table = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => table.RowCount > 0, "the shared items' rows");
            }
        }
    }
}
