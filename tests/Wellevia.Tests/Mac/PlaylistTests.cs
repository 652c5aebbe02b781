using System;
using System.Linq;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The user's playlists in the running app: a playlist created through its popup is listed (a
    /// blank name creates none), and an opened playlist shows its header and its pieces; another's
    /// playlist sorts its pieces by title from its Sort menu
    /// and is saved from its menu (picked before the page has its playlist), whose entry then removes
    /// it, and an edition's row opens the edition's page.
    /// </summary>
    public class PlaylistTests
    {
        [Fact]
        public void CreatedPlaylistIsListedAndAnOpenedPlaylistShowsItsPieces()
        {
            using var app = new MacApp();
            app.SignIn();
            var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile.UserId;
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<LibraryPlaylistsViewModel, NavLink>(new LibraryPlaylistsNavLink(userId, LinkType.User, "Playlists")));
            var playlists = app.WaitForViewModel<LibraryPlaylistsViewModel>();
            var chamber = app.WaitFor(() => playlists.Items.OfType<PlaylistInfoViewModel>().FirstOrDefault(p => p.Title == "Chamber evenings"), "the user's playlist");

            // The create button opens the popup; the typed name and its create button make the playlist.
            var name = "Sunday duets " + Guid.NewGuid().ToString("N").Substring(0, 6);
            app.Click(app.Part<ViewWithCommand>(app.Screen, "commandCreatePlaylist"));
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<CreatePlaylistPopup>().FirstOrDefault(), "the create-playlist popup");
            var create = app.Part<NSView>(popup, "viewBtnCreatePlaylistContainer");
            var validation = app.Part<NSTextField>(popup, "lblValidation");

            // Public and private each read against their button, chosen or not: the label's colour is never the button's.
            var toggles = new[] { "Public", "Private" }.Select(mode => (button: app.Part<NSView>(popup, "viewBtn" + mode), label: app.Part<NSTextField>(popup, "lblBtn" + mode))).ToList();
            foreach (var chosen in toggles)
            {
                app.Click(chosen.button);
                foreach (var (button, label) in toggles)
                    Assert.NotEqual(app.Read(() => button.Layer.BackgroundColor), app.Read(() => label.TextColor.CGColor));
            }

            // A name of only blanks creates nothing: the popup stays, with the name's message each time.
            var count = app.Read(() => playlists.Items.Count);
            foreach (var blank in new[] { " \t ", "  " })
            {
                app.Type(app.Part<NSTextField>(popup, "txtFldNamePlaylist"), blank);
                app.OnMainThread(() => create.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
                app.WaitUntil(() => validation.StringValue == "Please enter your name.", "the name's message");
            }
            Assert.Single(app.Read(() => app.Window.ActivePopups.OfType<CreatePlaylistPopup>().ToList()));
            Assert.Equal(count, app.Read(() => playlists.Items.Count));

            app.Type(app.Part<NSTextField>(popup, "txtFldNamePlaylist"), name);
            app.OnMainThread(() => create.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            app.WaitUntil(() => app.Window.ActivePopups.Count == 0, "the popup to close");
            app.WaitFor(() => playlists.Items.OfType<PlaylistInfoViewModel>().FirstOrDefault(p => p.Title == name), "the created playlist in the list");

            // Opening a playlist shows its title in the header and a row for each of its pieces.
            app.OnMainThread(() => chamber.SelectCommand.Execute(null));
            var playlist = app.WaitForViewModel<PlaylistViewModel>();
            var view = Assert.IsType<PlaylistView>(app.Screen);
            var header = app.Part<PlaylistHeader>(view, "_descriptionPanel");
            app.WaitUntil(() => header.Title.StringValue == "Chamber evenings", "the playlist's title in the header");
            var table = app.Part<NSTableView>(view, "tblView");
            app.WaitUntil(() => table.RowCount == 3, "the playlist's three pieces");
            var titles = Enumerable.Range(0, 3)
                .Select(row => app.Part<NSTextField>(app.Read(() => (PlaylistCell)table.GetView(0, row, true)), "txtFldTitle").StringValue).ToList();
            Assert.Equal(app.Read(() => playlist.Items.OfType<MusicItemViewModel>().Select(item => item.Title).ToList()), titles);
            Assert.Contains("String Quartet No. 12 in F major", titles);

            // Another's playlist: its Sort menu's Title (A-Z) lists its pieces by title.
            AppLinkTests.Open(app, "wellevia://playlist/pl-mozart");
            var mozart = app.WaitFor(() => app.CurrentViewModel is PlaylistViewModel shown && shown.Title == "Mozart favourites" ? shown : null, "another's playlist");
            table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount == 3, "its three pieces");
            app.Click(app.Part<RoundedButton>(app.Screen, "_sortButton"));
            var sorts = app.Part<NSTableView>(app.WaitFor(() => app.Window.ActivePopups.OfType<SortMenuPopup>().LastOrDefault(), "the sort menu"), "_tblView");
            var byTitle = app.Read(() => mozart.SortViewModel.MenuItems.FindIndex(item => item.Title == "Title (A-Z)"));
            app.Click(app.Part<NSView>(app.Read(() => sorts.GetView(0, byTitle, true)), "viewContent"));
            var sorted = new[] { "Clarinet Concerto in A major", "Eine kleine Nachtmusik", "Piano Sonata No. 11 in A major" };
            app.WaitUntil(() => mozart.Items.OfType<MusicItemViewModel>().Select(item => item.Title).SequenceEqual(sorted), "the pieces by title");
            Assert.Equal(sorted, Enumerable.Range(0, 3)
                .Select(row => app.Part<NSTextField>(app.Read(() => (PlaylistCell)table.GetView(0, row, true)), "txtFldTitle").StringValue));

            // Its menu, picked before the page has its playlist, saves it: the user's playlists list it.
            app.OnMainThread(() =>
            {
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("pl-mozart", LinkType.Playlist));
                Assert.Null(((PlaylistViewModel)app.CurrentViewModel).PlaylistModel);
                app.Window.BtnContextMenu.PerformClick(null);
            });
            app.Pick("Save to library");
            var saved = app.OpenFromYouMenu<LibraryPlaylistsViewModel>(UserTabType.Playlist);
            app.WaitFor(() => saved.Items.OfType<PlaylistInfoViewModel>().FirstOrDefault(p => p.Title == "Mozart favourites"), "the saved playlist in the user's playlists");

            // Once saved, its menu removes it from the library.
            AppLinkTests.Open(app, "wellevia://playlist/pl-mozart");
            var mozart2 = app.WaitFor(() => app.CurrentViewModel is PlaylistViewModel shown && shown.Title == "Mozart favourites" ? shown : null, "the saved playlist");
            app.WaitUntil(() => !app.Window.BtnContextMenu.Hidden, "the menu button");
            app.Click(app.Window.BtnContextMenu);
            Assert.Equal(new[] { "Remove from library", "Share" }, app.MenuEntries());
            const string unfollow = @"DELETE \S+/v3/user/playlist/unfollow/pl-mozart ";
            var unfollows = ServerLog.Count(unfollow);
            app.Pick("Remove from library");
            app.WaitUntil(() => ServerLog.Count(unfollow) > unfollows, "the playlist removed from the library");

            // A click on an edition's row opens the edition's page.
            table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount == 3, "its pieces");
            app.OnMainThread(() => table.SelectRow(mozart2.Items.OfType<MusicItemViewModel>().ToList().FindIndex(item => item.Title == "Eine kleine Nachtmusik"), false));
            var edition = app.WaitForViewModel<EditionViewModel>();
            app.WaitUntil(() => edition.WorktitleTitle == "Eine kleine Nachtmusik", "the edition's page");

            // An upload put in the created playlist opens in the viewer from the playlist's row.
            var uploads = Mvx.IoCProvider.Resolve<IPlatformInvoke<IUploadApi>>();
            var upload = uploads.Invoke2(a => a.CreateFile(new UserFileCreateModel { Title = "Duet sketch" })).Result.Id;
            uploads.Invoke2(a => a.UploadFileContent(upload, new System.Net.Http.ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj << /Type /Page >> endobj\n%%EOF\n")), default)).Wait();
            var created = app.Read(() => playlists.Items.OfType<PlaylistInfoViewModel>().First(p => p.Title == name).ParsedLink.Link);
            Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>().Invoke(a => a.PlaylistAdd(created, new[] { new PlaylistItemLinkModel { LinkType = LinkType.UploadInPlaylist, ResourceRef = upload } })).Wait();
            AppLinkTests.Open(app, "wellevia://playlist/" + created);
            app.WaitUntil(() => app.CurrentViewModel is PlaylistViewModel shown && shown.Title == name, "the created playlist");
            table = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => table.RowCount == 1, "its upload");
            app.OnMainThread(() => table.SelectRow(0, false));
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<Wellevia.ClientApp.ScoreViewer.Views.ScorePage>(app.Read(() => app.Screen), "_scorePage");
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == upload, "the upload in the viewer");
        }
    }
}
