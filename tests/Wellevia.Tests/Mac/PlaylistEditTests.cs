using System;
using System.Linq;
using System.Threading;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.Search;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The user's playlists in the running app: the You screen's New playlist button makes one (an
    /// empty name is refused with its message), the edit screen's Done (also after the Filters screen's) saves its new name, shown on its page after the page's Edit, a
    /// part's menu adds the part to it, its page's part row opens the part, the playlists list shows the followed playlists followed and
    /// the user's own without a follow button, a row dragged on the edit screen reorders it, and a
    /// row's check box picks its item, which the delete button, then titled Remove, removes; with
    /// nothing picked it deletes the playlist and the app goes back to the playlists.
    /// </summary>
    public class PlaylistEditTests
    {
        [Fact]
        public void NewPlaylistIsRenamedTakesPartsFromTheirMenuIsReorderedAndLosesAPickedPart()
        {
            using var app = new MacApp();
            app.SignIn();
            // The Filters screen's Done, disabled as no filter is chosen there, is enabled again on the edit screen.
            app.Click(app.Window.BtnTabSearch);
            app.WaitForViewModel<SearchExViewModel>();
            app.Click(app.Part<NSButton>(app.Screen, "btnFilterInactive"));
            app.WaitForViewModel<Wellevia.ClientApp.Core.ViewModels.Search.FilterSelectionViewModel>();
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitForViewModel<SearchExViewModel>();
            app.OpenYou();
            var newPlaylist = app.Part<ViewWithCommand>(app.Screen, "viewCommandNewPlaylist");
            app.WaitUntil(() => !newPlaylist.Hidden, "the New playlist button");
            app.Click(newPlaylist);

            // Without a name the popup stays, with the name's message.
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<CreatePlaylistPopup>().FirstOrDefault(), "the create-playlist popup");
            var create = app.Part<NSView>(popup, "viewBtnCreatePlaylistContainer");
            var validation = app.Part<NSTextField>(popup, "lblValidation");
            app.OnMainThread(() => create.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            app.WaitUntil(() => validation.StringValue == "Please enter your name.", "the name's message");
            Assert.Single(app.Read(() => app.Window.ActivePopups.OfType<CreatePlaylistPopup>().ToList()));

            var name = "Quartets " + Guid.NewGuid().ToString("N").Substring(0, 6);
            app.Type(app.Part<NSTextField>(popup, "txtFldNamePlaylist"), name);
            app.OnMainThread(() => create.GestureRecognizers.Single().State = NSGestureRecognizerState.Ended);
            app.WaitForViewModel<PlaylistEditViewModel>();
            var id = Mvx.IoCProvider.Resolve<IPlaylistService>().NewEntity.Id;
            var playlists = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>();
            try
            {
                // The edit screen's Done saves the new name.
                var renamed = name + " (strings)";
                var title = app.Part<NSTextField>(app.Screen, "txtFld1");
                app.WaitUntil(() => title.StringValue == name, "the playlist's name");
                app.Type(title, renamed);
                app.WaitUntil(() => !app.Window.BtnDone.Hidden && app.Window.BtnDone.Enabled, "the Done button");
                app.Click(app.Window.BtnDone);
                app.WaitUntil(() => !(app.CurrentViewModel is PlaylistEditViewModel), "the edit screen to close");
                Assert.Equal(renamed, playlists.Invoke(api => api.Get(id)).Result.Title);

                // A part's menu adds the part to the playlist the user picks: the viola's, then the cello's.
                AppLinkTests.Open(app, "wellevia://work/ed000002-0000-0000-0000-000000052500");
                app.WaitForViewModel<EditionViewModel>();
                var parts = app.Part<NSTableView>(app.Screen, "tblParts");
                app.WaitUntil(() => parts.RowCount == 5, "the work's parts");
                foreach (var part in new[] { 3, 4 })
                {
                    var cell = app.Read(() => (PartCell)parts.GetView(0, part, false));
                    app.Click(app.Part<ViewWithCommand>(cell, "viewCommandContextMenu"));
                    app.Pick("Add to playlist");
                    var add = app.WaitFor(() => app.Window.ActivePopups.OfType<AddToPlaylistPopup>().FirstOrDefault(), "the add-to-playlist popup");
                    var rows = app.Part<NSTableView>(add, "tblView");
                    var source = app.Read(() => (Wellevia.ClientApp.Mac.Views.MyLibrary.LibraryItemsTableSource<PlaylistInfoViewModel, AddToPlaylistCell>)rows.Source);
                    app.WaitUntil(() => Enumerable.Range(0, (int)rows.RowCount).Any(i => ((PlaylistInfoViewModel)source.GetItemAt(i)).Title == renamed), "the playlist's row");
                    var row = app.Read(() => Enumerable.Range(0, (int)rows.RowCount).First(i => ((PlaylistInfoViewModel)source.GetItemAt(i)).Title == renamed));
                    app.OnMainThread(() => rows.SelectRow(row, false));
                    app.WaitUntil(() => !app.Window.ActivePopups.OfType<AddToPlaylistPopup>().Any(), "the popup to close");
                    Assert.True(SpinWait.SpinUntil(() => playlists.Invoke(api => api.GetItems(id)).Result.Count == part - 2, TimeSpan.FromSeconds(10)));
                }

                // The playlist page's Edit opens the edit screen, where the cello's row dragged above the viola's comes first.
                var list = app.OpenFromYouMenu<LibraryPlaylistsViewModel>(Wellevia.ClientApp.Core.ViewModels.User.UserTabType.Playlist);
                var table = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => list.Items.OfType<PlaylistInfoViewModel>().Any(p => p.Title == renamed)
                    && list.Items.OfType<PlaylistInfoViewModel>().Any(p => p.Title == "Baroque essentials")
                    && list.Items.OfType<PlaylistInfoViewModel>().Any(p => p.Title == "Chamber evenings"), "the playlists");
                var cells = app.Read(() => Enumerable.Range(0, (int)table.RowCount).Select(row => table.GetView(0, row, true)).OfType<SearchResultPlaylistCell>().ToList());
                SearchResultPlaylistCell Cell(string title) => cells.Single(cell => app.Read(() => ((PlaylistInfoViewModel)cell.DataContext).Title) == title);
                var baroqueCell = Cell("Baroque essentials");
                var baroque = app.Read(() => (PlaylistInfoViewModel)baroqueCell.DataContext);
                app.WaitUntil(() => baroque.IsSaved, "the followed playlist");
                var chamber = Cell("Chamber evenings");
                app.WaitUntil(() => ((PlaylistInfoViewModel)chamber.DataContext).IsOwner, "the own playlist");
                var follow = app.Part<ViewWithCommand>(chamber, "viewActionContainer");
                Assert.True(app.Read(() => follow.Hidden));

                var ownRow = app.Read(() => Enumerable.Range(0, (int)table.RowCount).First(i => (list.Items[i] as PlaylistInfoViewModel)?.Title == renamed));
                app.Click(app.Part<ViewWithCommand>(app.Read(() => table.GetView(0, ownRow, true)), "viewContentClickable"));
                app.WaitForViewModel<PlaylistViewModel>();
                // A click on a part's row opens that part in the score viewer, kept under its version as its work page opens it.
                var pieces = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => pieces.RowCount == 2, "the playlist's two parts");
                app.OnMainThread(() => pieces.SelectRow(0, false));
                var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
                var page = app.Part<Wellevia.ClientApp.ScoreViewer.Views.ScorePage>(app.Read(() => app.Screen), "_scorePage");
                app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == "pt-mozart-525-va-v1", "the viola part in the viewer");
                app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
                app.Click(app.Window.SegmentControlBackForward);
                app.WaitForViewModel<PlaylistViewModel>();
                // A link that names the part by its own id opens it under the same key.
                AppLinkTests.Open(app, "wellevia://instrument/pt-mozart-525-va");
                viewer = app.WaitFor(() => app.CurrentViewModel as FormsScoreViewerViewModel is { } shown && shown != viewer ? shown : null, "the viewer again");
                page = app.Part<Wellevia.ClientApp.ScoreViewer.Views.ScorePage>(app.Read(() => app.Screen), "_scorePage");
                app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == "pt-mozart-525-va-v1", "the viola part by its own id");
                app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
                app.Click(app.Window.SegmentControlBackForward);
                var shownPlaylist = app.WaitForViewModel<PlaylistViewModel>();
                // The page's Edit saves a new name, which the page's header and the window's title then show.
                app.WaitUntil(() => !app.Window.BtnEdit.Hidden, "the Edit button");
                app.Click(app.Window.BtnEdit);
                app.WaitForViewModel<PlaylistEditViewModel>();
                title = app.Part<NSTextField>(app.Screen, "txtFld1");
                app.WaitUntil(() => title.StringValue == renamed, "the playlist's name");
                app.Type(title, renamed += " II");
                app.Click(app.Window.BtnDone);
                Assert.Same(shownPlaylist, app.WaitForViewModel<PlaylistViewModel>());
                var header = app.Part<Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.PlaylistHeader>(app.Screen, "_descriptionPanel");
                app.WaitUntil(() => header.Title.StringValue == renamed && app.Window.Title == renamed, "the new name on the page");
                app.WaitUntil(() => !app.Window.BtnEdit.Hidden, "the Edit button");
                app.Click(app.Window.BtnEdit);
                var editing = app.WaitForViewModel<PlaylistEditViewModel>();
                // The edit screen opened again is titled with the saved name.
                app.WaitUntil(() => app.Window.Title == renamed, "the edit screen's title");
                var items = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => items.RowCount == 2, "the playlist's two parts");
                app.OnMainThread(() =>
                {
                    var drag = new NSPasteboard();
                    Assert.True(items.Source.WriteRows(items, NSIndexSet.FromIndex(1), drag));
                    var info = new NSDraggingInfo(drag);
                    Assert.Equal(NSDragOperation.Move, items.Source.ValidateDrop(items, info, 0, NSTableViewDropOperation.Above));
                    Assert.True(items.Source.AcceptDrop(items, info, 0, NSTableViewDropOperation.Above));
                });
                Assert.True(SpinWait.SpinUntil(() => playlists.Invoke(api => api.GetItems(id)).Result.First().Link.ResourceRef.StartsWith("pt-mozart-525-vc"), TimeSpan.FromSeconds(10)));

                // Each row shows its piece's title, in the row's cell.
                Assert.Equal(new[] { "Eine kleine Nachtmusik", "Eine kleine Nachtmusik" },
                    Enumerable.Range(0, 2).Select(row => app.Read(() => items.GetView(0, row, true).ViewWithType<LibraryCellView>()?.TxtFldTitle.StringValue)));

                // The first row's check box picks the cello's part; Remove removes it.
                app.Click(app.Part<NSButton>(app.Read(() => (PlaylistEditCell)items.GetView(0, 0, true)), "btnCheck"));
                var delete = app.Part<RoundedButton>(app.Screen, "_buttonDeletePlaylist");
                app.WaitUntil(() => delete.StringValue == "Remove", "the Remove button");
                app.Click(delete);
                Assert.True(SpinWait.SpinUntil(() => playlists.Invoke(api => api.GetItems(id)).Result.Count == 1, TimeSpan.FromSeconds(10)));
                Assert.StartsWith("pt-mozart-525-va", playlists.Invoke(api => api.GetItems(id)).Result.Single().Link.ResourceRef);

                // With no part picked the button deletes the playlist: the app goes back past its page, to the playlists.
                app.WaitUntil(() => delete.StringValue == "Delete playlist", "the Delete playlist button");
                app.Click(delete);
                Assert.Same(list, app.WaitForViewModel<LibraryPlaylistsViewModel>());
                // Its row goes from the playlists.
                app.WaitUntil(() => !list.Items.OfType<PlaylistInfoViewModel>().Any(p => p.Title == renamed), "the deleted playlist to go");
                var shown = app.Read(() => Enumerable.Range(0, (int)table.RowCount).Select(row => table.GetView(0, row, true)).OfType<SearchResultPlaylistCell>().ToList())
                    .Select(cell => app.Part<NSTextField>(cell, "txtFldTitle")).Select(title => app.Read(() => title.StringValue)).ToList();
                Assert.Contains("Chamber evenings", shown);
                Assert.DoesNotContain(renamed, shown);
                Assert.ThrowsAny<Exception>(() => playlists.Invoke(api => api.Get(id)).Wait());
                ServerLog.WaitUntilQuiet();
                Assert.Equal(0, ServerLog.Count($"GET \\S+/v3/playlist/{id}/items - 404"));
                id = null;
            }
            finally
            {
                if (id != null)
                    playlists.Invoke(api => api.Delete(id, CancellationToken.None)).Wait();
            }
        }
    }
}
