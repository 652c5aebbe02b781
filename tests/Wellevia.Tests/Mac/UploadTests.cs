using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross;
using SkiaSharp;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Tests.ScoreViewer;
using Wellevia.Platform.Contracts.Profiles;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The uploads list of the You tab: its Sort button's alert sorts the uploads by artist; its
    /// floating button uploads a chosen file, which the list then shows under its title, with no
    /// no-uploads sentence, and no artist; a click on its row opens it in the score viewer, whose navigator lists it, its playlists tab
    /// opening (with the parts of a playlist a part's navigator chose, each once, none selected, where
    /// the part's navigator selected the part); the row's menu renames it (saved on the server, shown on its row and in its
    /// navigator) and deletes it.
    /// </summary>
    public class UploadTests
    {
        [Fact]
        public void AFileIsUploadedRenamedAndDeletedFromTheList()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            // Two uploads with their artists, made before the list opens, which lists the later first.
            var api = Mvx.IoCProvider.Resolve<IPlatformInvoke<IUploadApi>>();
            var tag = " " + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            var made = new[] { ("Zeta etude" + tag, "Anton Arensky"), ("Alpha minuet" + tag, "Zoe Zimmer") }
                .Select(upload => api.Invoke2(a => a.CreateFile(new UserFileCreateModel { Title = upload.Item1, Artist = upload.Item2 })).Result.Id).ToList();
            var uploads = app.OpenFromYouMenu<UserUploadsViewModel>(UserTabType.Uploads);

            // The Sort button's alert, answered with its first choice (by artist), lists them by artist.
            var rows = app.Part<NSTableView>(app.Screen, "tblView");
            // The titles as the rows show them, in each row's cell.
            string[] Made() => Enumerable.Range(0, (int)rows.RowCount).Select(row => rows.GetView(0, row, true).ViewWithType<LibraryCellView>()?.TxtFldTitle.StringValue ?? "")
                .Where(title => title.EndsWith(tag)).ToArray();
            app.WaitUntil(() => Made().SequenceEqual(new[] { "Alpha minuet" + tag, "Zeta etude" + tag }), "the two uploads, the later first");
            app.Click(app.Part<RoundedButton>(app.Screen, "_sortButton"));
            app.WaitUntil(() => Made().SequenceEqual(new[] { "Zeta etude" + tag, "Alpha minuet" + tag }), "the uploads by artist");

            var file = Path.Combine(Path.GetTempPath(), "Etude in C " + System.Guid.NewGuid().ToString("N").Substring(0, 6) + ".pdf");
            // One page: a staff of five stroked lines and a filled note.
            File.WriteAllBytes(file, System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n"
                + "2 0 obj << /Type /Pages /Kids [3 0 R] /Count 1 /MediaBox [0 0 595 842] >> endobj\n3 0 obj << /Type /Page /Parent 2 0 R /Contents 4 0 R >> endobj\n"
                + "4 0 obj << >>\nstream\n2 w 0 G 60 700 m 535 700 l 60 710 m 535 710 l 60 720 m 535 720 l 60 730 m 535 730 l 60 740 m 535 740 l S 0 g 200 712 16 10 re f\nendstream\nendobj\n%%EOF\n"));
            NSSavePanel.NextChoice = NSUrl.FromFilename(file);
            app.Click(app.Part<ViewWithCommand>(app.Screen, "commandFloatingButton"));

            app.WaitUntil(() => uploads.Items.Any(item => item.Title == Path.GetFileNameWithoutExtension(file)), "the uploaded file in the list");
            // The title counts the uploads listed.
            Assert.Equal($"Your uploads ({app.Read(() => uploads.Items.Count)})", app.Read(() => uploads.Title));
            // The no-uploads sentence goes as the first upload comes.
            var noItems = app.Part<NSTextField>(app.Screen, "lblNoItems");
            app.WaitUntil(() => noItems.Hidden, "the no-uploads sentence hidden");
            // One row for the one upload, also where the list's page loads while it is made.
            Assert.Single(app.Read(() => uploads.Items.Where(item => item.Title == Path.GetFileNameWithoutExtension(file)).ToList()));
            var id = app.Read(() => uploads.Items.First(item => item.Title == Path.GetFileNameWithoutExtension(file)).Id);

            var table = app.Part<NSTableView>(app.Screen, "tblView");
            UploadCell Row() => app.Read(() => (UploadCell)table.GetView(0, uploads.Items.ToList().FindIndex(item => item.Id == id), true));
            // Its row shows its title and, as it has no artist, no artist, whichever row's cell shows it.
            LibraryCellView Cell() => table.GetView(0, uploads.Items.ToList().FindIndex(item => item.Id == id), true)?.ViewWithType<LibraryCellView>();
            app.WaitUntil(() => Cell()?.TxtFldTitle.StringValue == Path.GetFileNameWithoutExtension(file), "the upload's row");
            Assert.Equal("", app.Read(() => Cell().TxtFldSubtitle.StringValue));
            // A click on its row opens it in the score viewer, its page drawn; the window's Back goes back to the list.
            app.Click(app.Part<NSView>(Row(), "contentView"));
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == id, "the upload in the viewer");
            // The staff's five lines are drawn across the page: five runs of rows dark over a quarter of the view's width.
            using (var drawn = app.Read(() => page.Paint()))
            {
                var lines = Enumerable.Range(0, drawn.Height).Where(y => Enumerable.Range(0, drawn.Width).Count(x => drawn.GetPixel(x, y).Red < 100) > drawn.Width / 4).ToList();
                Assert.Equal(5, lines.Count(y => !lines.Contains(y - 1)));
            }
            // The navigator's parts tab lists the upload itself, marked, and asks for no edition's parts; its
            // playlists tab opens, with no playlist as none was loaded.
            ScoreViewerNavigatorPopup Navigator(ScorePage shown)
            {
                foreach (var text in new[] { "Annotate", "Navigation", "Back" })
                    app.OnMainThread(() => shown.Click(text));
                var button = app.Read(() => shown.Find<Wellevia.ClientApp.ScoreViewer.Controls.NavbarView>().Single().GetNavButton());
                app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
                return app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator");
            }
            Wellevia.ClientApp.Mac.Views.BaseViewController PlaylistsTab(ScoreViewerNavigatorPopup shown)
            {
                var button = app.Part<SearchTabbedButton>(shown, "_playlistsTabButton");
                app.OnMainThread(() => button.OnClickAction());
                var shownTabs = app.Part<Wellevia.ClientApp.Mac.Views.BaseViewController[]>(shown, "_tabViews");
                return app.WaitFor(() => shownTabs[1], "the playlists tab");
            }
            string[] Rows(NSTableView rows) => Enumerable.Range(0, (int)rows.RowCount).Select(row => ((NSTableCellView)rows.GetView(0, row, false)).TextField.StringValue).ToArray();
            var navigator = Navigator(page);
            var tabs = app.Part<Wellevia.ClientApp.Mac.Views.BaseViewController[]>(navigator, "_tabViews");
            var parts = app.Part<NSTableView>(app.WaitFor(() => tabs[0], "the parts tab"), "parts");
            app.WaitUntil(() => parts.RowCount == 1, "the upload's row");
            Assert.True(app.Read(() => ((NavigatorPopupViewModel)navigator.ViewModel).Parts.Parts.Single().IsCurrentOpened));
            Assert.Equal(0, ServerLog.Count(@"GET \S+/v3/edition/instrument/" + id + " "));
            var noPlaylists = app.Part<NSTableView>(PlaylistsTab(navigator), "playlists");
            Assert.Empty(app.Read(() => Rows(noPlaylists)));
            // The navigator closed, the window's Back goes back to the list.
            void BackToTheList()
            {
                app.Click(app.Part<ViewWithCommand>(navigator, "Content"));
                app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
                app.Click(app.Window.SegmentControlBackForward);
                uploads = app.WaitForViewModel<UserUploadsViewModel>();
                table = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => Cell() != null, "the upload's row again");
            }
            ScorePage Opened(string resourceId)
            {
                viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
                var shown = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
                app.WaitUntil(() => shown.ResourceId?.StartsWith(resourceId) == true && !viewer.IsScorePageInitInProgress, resourceId);
                return shown;
            }
            BackToTheList();

            // A part's navigator shows a playlist's parts, the part open selected; the upload opened then shows them once in its
            // playlists tab, none selected.
            var playlistApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>();
            var rags = "Rags" + tag;
            var ragsId = playlistApi.Invoke(a => a.Create(new Wellevia.Platform.Contracts.Playlists.PlaylistCreateModel { Title = rags })).Result.Id;
            playlistApi.Invoke(a => a.PlaylistAdd(ragsId, new[] {
                new Wellevia.Platform.Contracts.Playlists.PlaylistItemLinkModel { LinkType = Wellevia.Shared.LinkType.Edition, ResourceRef = "ed000003-0000-0000-0000-000000002702" },
                new Wellevia.Platform.Contracts.Playlists.PlaylistItemLinkModel { LinkType = Wellevia.Shared.LinkType.Instrument, ResourceRef = "pt-joplin-maple-pf", ResourceOwnerRef = "ed000006-0000-0000-0000-000000000002" } })).Wait();
            AppLinkTests.Open(app, "wellevia://instrument/pt-joplin-maple-pf");
            page = Opened("pt-joplin-maple-pf");
            var playlists = app.Part<NSTableView>(PlaylistsTab(navigator = Navigator(page)), "playlists");
            app.WaitUntil(() => Rows(playlists).Contains(rags), "Ben's playlist");
            app.OnMainThread(() => playlists.SelectRow(System.Array.IndexOf(Rows(playlists), rags), false));
            var playlistParts = app.Part<NSTableView>(PlaylistsTab(navigator), "selectedPlaylistParts");
            app.WaitUntil(() => playlistParts.RowCount == 2 && playlistParts.SelectedRow == 1, "the playlist's parts, the piano's selected");
            // Back to the playlists, one without the piano's part shows its parts with none selected.
            app.Click(app.Part<ViewWithCommand>(PlaylistsTab(navigator), "backBtn"));
            app.OnMainThread(() => playlists.SelectRow(System.Array.IndexOf(Rows(playlists), "Practice list"), false));
            var content = app.Read(() => ((NavigatorPopupViewModel)navigator.ViewModel).Playlists);
            app.WaitUntil(() => content.PlaylistContent.Count == 2 && content.PlaylistContent[1].Title == "Piano Sonata No. 14 in C-sharp minor"
                && playlistParts.RowCount == 2 && playlistParts.SelectedRow == -1, "Ben's practice list, no part selected");
            BackToTheList();
            app.Click(app.Part<NSView>(Row(), "contentView"));
            playlistParts = app.Part<NSTableView>(PlaylistsTab(navigator = Navigator(Opened(id))), "selectedPlaylistParts");
            app.WaitUntil(() => playlistParts.RowCount >= 2, "the playlist's parts again");
            System.Threading.Thread.Sleep(500);
            Assert.Equal(2, app.Read(() => playlistParts.RowCount));
            Assert.Equal(-1, app.Read(() => playlistParts.SelectedRow));
            Assert.DoesNotContain(app.Read(() => ((NavigatorPopupViewModel)navigator.ViewModel).Playlists.PlaylistContent.ToList()), part => part.IsCurrentOpened);
            BackToTheList();
            playlistApi.Invoke(a => a.Delete(ragsId, System.Threading.CancellationToken.None)).Wait();

            // Rename: the row's menu, Edit, a new title saved in the upload popup.
            app.Click(app.Part<ViewWithCommand>(Row(), "viewActionContainer"));
            app.Pick("Edit");
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<UploadPopupView>().FirstOrDefault(), "the upload popup");
            var title = app.Part<NSTextField>(popup, "txtTitle");
            app.Type(title, "Etude in C, fingered");
            app.Click(app.Part<NSView>(popup, "_btnUpload"));
            app.WaitUntil(() => ServerLog.Count(@"Request finished HTTP/1.1 PUT http://\S+/v3/uploads/" + id + " - 200") == 1 && uploads.Items.Any(item => item.Id == id && item.Title == "Etude in C, fingered"), "the renamed upload");
            app.WaitUntil(() => Cell().TxtFldTitle.StringValue == "Etude in C, fingered", "the row's new title");
            // Opened again, its navigator names it by its new title (over its instrumentation, none).
            app.Click(app.Part<NSView>(Row(), "contentView"));
            tabs = app.Part<Wellevia.ClientApp.Mac.Views.BaseViewController[]>(navigator = Navigator(Opened(id)), "_tabViews");
            parts = app.Part<NSTableView>(app.WaitFor(() => tabs[0], "the parts tab"), "parts");
            app.WaitUntil(() => Rows(parts).SequenceEqual(new[] { "Etude in C, fingered\n" }), "the upload's new title in the navigator");
            BackToTheList();

            // Delete: the row's menu, Delete, confirmed.
            app.Click(app.Part<ViewWithCommand>(Row(), "viewActionContainer"));
            app.Pick("Delete");
            app.WaitUntil(() => ServerLog.Count(@"Request finished HTTP/1.1 DELETE http://\S+/v3/uploads/" + id + " - 200") == 1
                && uploads.Items.All(item => item.Id != id), "the upload deleted and gone from the list");

            // An upload deleted elsewhere, still listed: its row's click tells it can't open, and the program stays.
            api.Invoke2(a => a.RemoveUpload(made[0])).Wait();
            id = made[0];
            app.Click(app.Part<NSView>(Row(), "contentView"));
            app.WaitUntil(() => app.Log.Contains("Dialog \"Error\": The shared upload could not be opened."), "the gone upload's message");
            Assert.Same(uploads, app.CurrentViewModel);
            foreach (var upload in made.Skip(1))
                api.Invoke2(a => a.RemoveUpload(upload)).Wait();
        }
    }
}
