/*
 * Exercises the score viewer in the running Mac app: parts opened from an edition page, a preview
 * link, the navigator popup's parts and playlists tabs, seat claims while a score is open, and
 * annotation sync between installs. Server data is set up through the sync and platform APIs, and
 * the app is driven by clicks and by calls on its view models. Results are read from the page's
 * pixels, the annotation view model, the local data stores and counts of matching server log
 * lines. OpenPart is the shared entry: from a fresh app it signs in and opens the promoted work,
 * otherwise it expects an edition page to be showing already.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Extensions;
using SkiaSharp;
using Wellevia.ClientApp.Core.Services.DynamicSeats;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.Carousel;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Tests.ScoreViewer;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The score viewer in the running app: a part opened from its work's page.
    /// </summary>
    public class ScoreViewerTests
    {
        [Fact]
        public void APartClickedOnItsWorksPageOpensWithItsFirstPageDrawn()
        {
            using var app = new MacApp();
            // From a fresh app, OpenPart signs in and goes through the carousel before picking the
            // part.
            var page = OpenPart(app, "VIOLIN I");

            // The blank canvas is transparent: the page is drawn white, its paths dark.
            var pixels = app.Read(() => page.Paint());
            // A white pixel shows the page was painted over the transparent canvas.
            Assert.Contains(pixels.Pixels, pixel => pixel == SKColors.White);
            // A fully opaque pixel with every channel below 100 counts as a dark path pixel.
            Assert.Contains(pixels.Pixels, pixel => pixel.Alpha == 255 && pixel.Red < 100 && pixel.Green < 100 && pixel.Blue < 100);
            // The viewer opens on its first page.
            Assert.Equal(1, app.Read(() => page.KdaView().ViewState.PageCurrent));
        }

        [Fact]
        public void APreviewLinkOpensThePreviewWithItsFirstPageDrawn()
        {
            using var app = new MacApp();
            app.SignIn();
            // Requests are counted before the link opens; the trailing space in the pattern ends
            // the path, so only requests for exactly this token count.
            var settingsAsked = ServerLog.Count(@"POST \S+/v3/previewtoken/pt-demo-moonlight ");
            AppLinkTests.Open(app, "wellevia://preview?tokenid=pt-demo-moonlight");

            // The token's settings come from the server; its pages are the preview's.
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            // The page's resource must be the token's before anything is painted, because the
            // viewer's view model comes up before its pages load.
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress && page.ResourceId == "pt-demo-moonlight", "the preview's pages");
            Assert.True(ServerLog.Count(@"POST \S+/v3/previewtoken/pt-demo-moonlight ") > settingsAsked);
            Assert.Contains(app.Read(() => page.Paint()).Pixels, pixel => pixel.Alpha == 255 && pixel.Red < 100 && pixel.Green < 100 && pixel.Blue < 100);
            Assert.Equal(1, app.Read(() => page.KdaView().ViewState.PageCurrent));

            // The preview is read-only: its pen draws nothing.
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Drag(1, new Xamarin.Forms.Point(100, 100), new Xamarin.Forms.Point(160, 100), new Xamarin.Forms.Point(220, 100)));
            // All draw elements of all layers are gathered, and an empty list means the drag added
            // no stroke.
            Assert.Empty(app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList()));
        }

        [Fact]
        public void TheNavigatorsPartsTabSwitchesThePartShown()
        {
            using var app = new MacApp();
            var page = OpenPart(app, "VIOLIN I");
            // The violin's resource ID is kept so the navigator can later bring this part back by
            // it.
            var violin = app.Read(() => page.ResourceId);

            // After Annotate, and the navigation mode left by Back, the navbar's Navigator button shows the navigator over the score;
            // its parts tab lists the parts of the edition.
            foreach (var text in new[] { "Annotate", "Navigation", "Back" })
                app.OnMainThread(() => page.Click(text));
            var button = app.Read(() => page.Find<NavbarView>().Single().GetNavButton());
            Assert.True(app.Read(() => button.IsVisible));
            // The navbar button is a Forms view whose action is a tap gesture recognizer, so the
            // tap is sent to that recognizer directly.
            app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator");
            var navigator = app.Read(() => (NavigatorPopupViewModel)popup.ViewModel);
            // Parts is null until the navigator has loaded them; the null-conditional keeps the
            // wait polling through that.
            var viola = app.WaitFor(() => navigator.Parts?.Parts.FirstOrDefault(part => part.Title == "Viola"), "the edition's parts in the navigator");
            Assert.Equal(5, app.Read(() => navigator.Parts.Parts.Count));
            // The tab views array fills as tabs are created, so the parts tab is waited for rather
            // than read at once.
            var tabs = app.Part<BaseViewController[]>(popup, "_tabViews");
            var parts = app.Part<NSTableView>(app.WaitFor(() => tabs[0], "the parts tab"), "parts");
            app.WaitUntil(() => parts.RowCount == 5, "the edition's five parts");
            // The text of each of the five rows is read from its cell view's text field.
            Assert.Contains("Viola", app.Read(() => Enumerable.Range(0, 5).Select(row => ((NSTableCellView)parts.GetView(0, row, false)).TextField.StringValue).ToList()));

            // The playlists tab: a playlist chosen lists its parts.
            var playlistsButton = app.Part<SearchTabbedButton>(popup, "_playlistsTabButton");
            app.OnMainThread(() => playlistsButton.OnClickAction());
            var playlistsTab = app.WaitFor(() => tabs[1], "the playlists tab");
            var playlists = app.Part<NSTableView>(playlistsTab, "playlists");
            app.WaitUntil(() => playlists.RowCount > 0, "the playlists");
            // First finds the row whose text is the playlist's title and throws if no such row is
            // listed.
            var chamber = app.Read(() => Enumerable.Range(0, (int)playlists.RowCount).First(row => ((NSTableCellView)playlists.GetView(0, row, false)).TextField.StringValue == "Chamber evenings"));
            app.OnMainThread(() => playlists.SelectRow(chamber, false));
            var playlistParts = app.Part<NSTableView>(playlistsTab, "selectedPlaylistParts");
            // Selecting the playlist fills the second table with its three parts.
            app.WaitUntil(() => playlistParts.RowCount == 3, "the playlist's three parts");

            // The viola chosen among the parts is shown.
            app.OnMainThread(() => viola.SelectCommand.Execute(null));
            // The viola's resource ID together with a finished load shows the part was switched in
            // place.
            app.WaitUntil(() => page.ResourceId == "pt-mozart-525-va-v1" && !page.ViewModel().IsLoading, "the viola part");
            // Choosing a part closes the navigator.
            Assert.Empty(app.Read(() => app.Window.ActivePopups));
            Assert.Contains(app.Read(() => page.Paint()).Pixels, pixel => pixel.Alpha == 255 && pixel.Red < 100 && pixel.Green < 100 && pixel.Blue < 100);

            // On the viola's page, the Navigator opens the popup after it closed by the part chosen, then by its own close control.
            for (var i = 0; i < 2; i++)
            {
                app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
                popup = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator again");
                // Clicking the popup's Content view closes it, which the next assertion checks.
                app.Click(app.Part<ViewWithCommand>(popup, "Content"));
                Assert.Empty(app.Read(() => app.Window.ActivePopups));
            }

            // The navigator marks the viola current, and its row of the part it opened from opens that part again.
            app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
            popup = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator on the viola");
            navigator = app.Read(() => (NavigatorPopupViewModel)popup.ViewModel);
            // Only the viola is marked as the current part.
            Assert.Equal(new[] { "Viola" }, app.Read(() => navigator.Parts.Parts.Where(part => part.IsCurrentOpened).Select(part => part.Title).ToArray()));
            tabs = app.Part<BaseViewController[]>(popup, "_tabViews");
            parts = app.Part<NSTableView>(app.WaitFor(() => tabs[0], "the parts tab"), "parts");
            // The row to select is the violin part's index in the view model's parts, which the
            // table's rows are taken to follow.
            var first = app.Read(() => navigator.Parts.Parts.ToList().FindIndex(part => part.ScoreOpenInfo.ResourceId == violin));
            app.OnMainThread(() => parts.SelectRow(first, false));
            app.WaitUntil(() => page.ResourceId == violin && !page.ViewModel().IsLoading, "the first part again");

            // A playlist's edition item opens its work's page.
            app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
            popup = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator on the first part");
            navigator = app.Read(() => (NavigatorPopupViewModel)popup.ViewModel);
            playlistsButton = app.Part<SearchTabbedButton>(popup, "_playlistsTabButton");
            app.OnMainThread(() => playlistsButton.OnClickAction());
            tabs = app.Part<BaseViewController[]>(popup, "_tabViews");
            // The popup is a new one, so its tab views and the playlist parts table are looked up
            // again.
            playlistParts = app.Part<NSTableView>(app.WaitFor(() => tabs[1], "the playlists tab"), "selectedPlaylistParts");
            app.WaitUntil(() => playlistParts.RowCount == 3, "the playlist's three parts");
            // The quartet's index in the playlist content is used as its row in the table.
            var quartet = app.Read(() => navigator.Playlists.PlaylistContent.ToList().FindIndex(part => part.Title == "String Quartet No. 12 in F major"));
            app.OnMainThread(() => playlistParts.SelectRow(quartet, false));
            var work = app.WaitForViewModel<EditionViewModel>();
            // Choosing an edition item opens the work's page instead of a part.
            app.WaitUntil(() => work.WorktitleTitle == "String Quartet No. 12 in F major", "the quartet's page");
        }

        [Fact]
        public void AfterAPlaylistsPartOfAnotherWorkTheNavigatorListsThatWorksPartsWithItMarked()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            // Ben's playlist holding the maple rag's flute part (both his parts here count among his five free parts).
            var playlistApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>();
            // A new title on each run lets the playlist's row be found by its text alone.
            var title = "Rags " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var id = playlistApi.Invoke(api => api.Create(new Wellevia.Platform.Contracts.Playlists.PlaylistCreateModel { Title = title })).Result.Id;
            // The finally block deletes the playlist whether or not the steps succeed.
            try
            {
                // One item links the flute part, with its edition as the resource owner.
                playlistApi.Invoke(api => api.PlaylistAdd(id, new[] { new Wellevia.Platform.Contracts.Playlists.PlaylistItemLinkModel
                    { LinkType = Wellevia.Shared.LinkType.Instrument, ResourceRef = "pt-joplin-maple-fl", ResourceOwnerRef = "ed000006-0000-0000-0000-000000000002" } })).Wait();
                // The app is already past the login, so OpenPart only picks the piano part on this
                // edition's page.
                app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000003-0000-0000-0000-000000002400", Wellevia.Shared.LinkType.Edition)));
                var page = OpenPart(app, "PIANO");
                foreach (var text in new[] { "Annotate", "Navigation", "Back" })
                    app.OnMainThread(() => page.Click(text));
                var button = app.Read(() => page.Find<NavbarView>().Single().GetNavButton());
                // Each call taps the Navigator button, waits for the popup and returns its view
                // model, so every call opens the navigator anew.
                NavigatorPopupViewModel Navigator()
                {
                    app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
                    var shown = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator");
                    return app.Read(() => (NavigatorPopupViewModel)shown.ViewModel);
                }
                // The playlists tab: the playlist's flute opens.
                var navigator = Navigator();
                // Exactly one navigator popup is open at this point.
                var popup = app.Read(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().Single());
                var playlistsButton = app.Part<SearchTabbedButton>(popup, "_playlistsTabButton");
                app.OnMainThread(() => playlistsButton.OnClickAction());
                var tabs = app.Part<BaseViewController[]>(popup, "_tabViews");
                var playlistsTab = app.WaitFor(() => tabs[1], "the playlists tab");
                var playlists = app.Part<NSTableView>(playlistsTab, "playlists");
                app.WaitUntil(() => Enumerable.Range(0, (int)playlists.RowCount).Any(row => ((NSTableCellView)playlists.GetView(0, row, false)).TextField.StringValue == title), "the playlist");
                // The row is found by its title again at selection time rather than reused from
                // the wait.
                app.OnMainThread(() => playlists.SelectRow(Enumerable.Range(0, (int)playlists.RowCount).First(row => ((NSTableCellView)playlists.GetView(0, row, false)).TextField.StringValue == title), false));
                var playlistParts = app.Part<NSTableView>(playlistsTab, "selectedPlaylistParts");
                app.WaitUntil(() => playlistParts.RowCount == 1, "the playlist's part");
                app.OnMainThread(() => playlistParts.SelectRow(0, false));
                // StartsWith accepts a resource ID that carries more after the part's ref.
                app.WaitUntil(() => page.ResourceId.StartsWith("pt-joplin-maple-fl") && !page.ViewModel().IsLoading, "the flute part");

                // The navigator's parts are the rag's, the flute marked; the playlist marks its flute too.
                navigator = Navigator();
                // The navigator now lists the rag's parts in this order, not the parts of the
                // edition the piano part came from.
                app.WaitUntil(() => navigator.Parts.Parts.Select(part => part.Title).SequenceEqual(new[] { "Flute", "Piano" }), "the rag's parts");
                Assert.Equal(new[] { "Flute" }, app.Read(() => navigator.Parts.Parts.Where(part => part.IsCurrentOpened).Select(part => part.Title).ToArray()));
                popup = app.Read(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().Single());
                playlistsButton = app.Part<SearchTabbedButton>(popup, "_playlistsTabButton");
                app.OnMainThread(() => playlistsButton.OnClickAction());
                app.WaitUntil(() => navigator.Playlists.PlaylistContent.Count == 1 && navigator.Playlists.PlaylistContent[0].IsCurrentOpened, "the playlist's flute marked");
                // Chosen again from the tab's list, the playlist reloads its flute's row drawn selected.
                tabs = app.Part<BaseViewController[]>(popup, "_tabViews");
                playlistsTab = app.WaitFor(() => tabs[1], "the playlists tab");
                playlists = app.Part<NSTableView>(playlistsTab, "playlists");
                playlistParts = app.Part<NSTableView>(playlistsTab, "selectedPlaylistParts");
                // The row view shown before the playlist is chosen again is kept for comparison.
                var shown = app.Read(() => playlistParts.GetRowView(0, false));
                app.OnMainThread(() => playlists.SelectRow(Enumerable.Range(0, (int)playlists.RowCount).First(row => ((NSTableCellView)playlists.GetView(0, row, false)).TextField.StringValue == title), false));
                // A different row view object that is drawn selected shows the row was rebuilt
                // rather than the old one being left on screen.
                app.WaitUntil(() => navigator.Playlists.ViewType == PlaylistsNavigatorViewType.PlaylistContent && playlistParts.GetRowView(0, false) is NSTableRowView row
                    && row != shown && row.Selected, "the flute's row drawn selected");
            }
            finally
            {
                playlistApi.Invoke(api => api.Delete(id, System.Threading.CancellationToken.None)).Wait();
            }
        }

        [Fact]
        public void AMemberOfASeatGroupReadsOnASeatClaimedAsTheScoreOpensAndGivenBackAsItCloses()
        {
            using var app = new MacApp();
            app.SignIn("ben@example.com", "piano456");
            // The violin sonata's page, as the discover screen's strips open it.
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000003-0000-0000-0000-000000002400", Wellevia.Shared.LinkType.Edition)));
            var edition = app.WaitForViewModel<EditionViewModel>();
            var page = OpenPart(app, "PIANO");
            // The seat service is resolved once and read throughout; IsSeatOccupied and
            // CurrentSeatGroupRef show the claim made as the score opened.
            var seats = app.Read(() => Mvx.IoCProvider.Resolve<IDynamicSeatsService>());
            Assert.True(app.Read(() => seats.IsSeatOccupied));
            Assert.Equal("sg-conservatoire", app.Read(() => seats.CurrentSeatGroupRef));

            // The group's renew time is 15 s: while the score stays open, the seat is claimed again.
            var claims = ServerLog.Count(@"POST \S+/v3/dynamicSeats/assignSeat ");
            System.Threading.Thread.Sleep(20000);
            // Over the 20 s wait at least two more claims must reach the server, and the seat must
            // still be held.
            Assert.True(ServerLog.Count(@"POST \S+/v3/dynamicSeats/assignSeat ") >= claims + 2);
            Assert.True(app.Read(() => seats.IsSeatOccupied));

            // The window's Back (its segment enabled) leaves the score for the work's page and gives the seat back.
            Assert.True(app.Read(() => app.Window.SegmentControlBackForward.IsEnabled(0)));
            // The segment is selected on the main thread first and then clicked, so the click acts
            // as that segment.
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            // Back returns the same edition view model instance that was shown before, not a new
            // one.
            Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());
            app.WaitUntil(() => !seats.IsSeatOccupied, "the seat given back");

            // The window's Forward shows the score again, on a seat claimed anew; Back gives it back again.
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 1);
            app.Click(app.Window.SegmentControlBackForward);
            app.WaitForViewModel<FormsScoreViewerViewModel>();
            app.WaitUntil(() => seats.IsSeatOccupied, "the seat claimed again");

            // Back and at once Forward, before the score has closed: the page shown again still draws with the pen.
            foreach (var segment in new[] { 0, 1 })
                app.OnMainThread(() => { app.Window.SegmentControlBackForward.SelectedSegment = segment; app.Window.SegmentControlBackForward.PerformClick(null); });
            app.WaitForViewModel<FormsScoreViewerViewModel>();
            // The server log must go quiet first, so the seat traffic has settled before drawing.
            ServerLog.WaitUntilQuiet();
            // Elements already present are counted, so the new stroke can be checked as exactly
            // one more.
            var drawn = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Count());
            app.OnMainThread(() => page.Click("Pen"));
            // Seven points at y 400 from x 600 to 720 in steps of 20: 600, 620, 640, 660, 680,
            // 700, 720.
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Xamarin.Forms.Point(600 + 20 * i, 400)).ToArray()));
            Assert.Equal(drawn + 1, app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Count()));
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());
            // The seat is given back again after the last Back.
            app.WaitUntil(() => !seats.IsSeatOccupied, "the seat given back again");
        }

        [Fact]
        public void AnImportBringsInTheLayerDrawnOnAnotherDeviceAndKeepsTheLocalStroke()
        {
            using var app = new MacApp();
            var page = OpenPart(app, "VIOLIN II");
            var part = app.Read(() => page.ResourceId);
            // A stroke drawn here first.
            app.OnMainThread(() => page.Click("Pen"));
            // The same seven-point stroke, x 600 to 720 at y 400.
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Xamarin.Forms.Point(600 + 20 * i, 400)).ToArray()));
            // Single requires exactly one draw element across all layers, the stroke just drawn.
            var local = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Single());
            var store = app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentPageAnnotationDataStore>());
            // The local store holds page 1 of the part once its one stroke is saved; the
            // null-conditionals keep polling while nothing is stored yet.
            app.WaitUntil(() => store.FindBy(part, 1).Result?.DrawElements?.Count == 1, "the local stroke stored");

            // Anna's other device drew on the part's first page, on a layer of its own.
            var element = new DrawElementModel { Id = Guid.NewGuid().ToString(), LayerId = "layer-tablet", Svg = "M 100 100 L 300 100", Color = "#ff0000", StrokeWidth = 4, Style = "Stroke", TimeAdded = DateTime.UtcNow };
            var pages = app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationSyncApi>());
            // The stroke is pushed straight to the sync API as a page annotation for page 1 of
            // this part.
            Assert.True(pages.Push(new[] { new InstrumentPageAnnotationModel { Id = Guid.NewGuid().ToString(), Resource = new LinkModel { LinkType = Wellevia.Shared.LinkType.Instrument, ResourceRef = part },
                PageNumber = 1, DrawElements = new List<DrawElementModel> { element } } }).Result);
            // True only when a layer with the pushed layer's ID holds the pushed element.
            bool Imported() => page.ViewModel().AnnotationViewModel.Layers.Any(layer => layer.Id == "layer-tablet" && layer.DrawElements.Any(drawn => drawn.Id == element.Id));
            Assert.False(app.Read(Imported));

            // The import asks first; the answer is the dialog's confirm button.
            app.OnMainThread(() => page.Click("Import annotations"));
            app.WaitUntil(Imported, "the imported layer");
            // The local stroke is still on the page after the import.
            Assert.Contains(app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Select(drawn => drawn.Id).ToList()), id => id == local.Id);
            // Both lists are sorted, so the store's order of elements doesn't matter.
            Assert.Equal(new[] { element.Id, local.Id }.OrderBy(id => id), app.Read(() => store.FindBy(part, 1).Result.DrawElements.Select(stored => stored.Id).OrderBy(id => id).ToList()));
        }

        [Fact]
        public void APullJoinsAnotherInstallsStrokesToThePageAndTheAnnotationsListOpensThePart()
        {
            using var app = new MacApp();
            var page = OpenPart(app, "CELLO");
            var part = app.Read(() => page.ResourceId);
            // The page's existing elements are taken first, so Except below finds the new stroke
            // alone.
            var earlier = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Xamarin.Forms.Point(600 + 20 * i, 300)).ToArray()));
            var local = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single()).Id;
            var store = app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentPageAnnotationDataStore>());
            // Comparing with true turns the nullable result into false while the store holds
            // nothing yet.
            app.WaitUntil(() => store.FindBy(part, 1).Result?.DrawElements?.Any(stored => stored.Id == local) == true, "the local stroke stored");
            // A green flag on the page, from the bookmark bar.
            app.OnMainThread(() => page.Click("Bookmarks"));
            ViewerBookmarkTests.Press(app, page, Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Green);
            var annotationStore = app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentAnnotationDataStore>());
            // Layers without bookmarks give null, which is replaced by an empty list so SelectMany
            // can run.
            app.WaitUntil(() => annotationStore.FindBy(part).Result.SelectMany(annotation => annotation.Layers).SelectMany(layer => layer.Bookmarks ?? new List<Wellevia.ClientApp.ScoreViewer.Shared.Models.BookMarkDto>()).Any(), "the flag stored");

            // Anna's other install drew on the same page and put a red flag on it, on its own bookmark layer, in a page and an annotation of its own.
            var link = new LinkModel { LinkType = Wellevia.Shared.LinkType.Instrument, ResourceRef = part };
            // A random layer ID serves as the other install's layer; the annotation below names it
            // as its bookmark layer.
            var other = new DrawElementModel { Id = Guid.NewGuid().ToString(), LayerId = Guid.NewGuid().ToString(), Svg = "M 100 100 L 300 100", Color = "#ff0000", StrokeWidth = 4, Style = "Stroke", TimeAdded = DateTime.UtcNow };
            var theirs = new InstrumentAnnotationModel { Id = Guid.NewGuid().ToString(), Resource = link, CreatedAt = DateTime.UtcNow,
                Title = "Eine kleine Nachtmusik", BookmarkLayer = other.LayerId, Layers = new List<LayerModel> { new LayerModel { Id = other.LayerId, Name = "Bookmarks", IsVisible = true,
                Bookmarks = new List<BookmarkModel> { new BookmarkModel { Id = Guid.NewGuid().ToString(), PageNumber = 1, BookMarkType = "BookMark", Color = Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Red } } } } };
            // The annotation and the page are pushed separately, each through its own sync API.
            Assert.True(app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentAnnotationSyncApi>()).Push(new[] { theirs }).Result);
            Assert.True(app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationSyncApi>()).Push(new[] { new InstrumentPageAnnotationModel { Id = Guid.NewGuid().ToString(), Resource = link,
                CreatedAt = DateTime.UtcNow, PageNumber = 1, DrawElements = new List<DrawElementModel> { other } } }).Result);

            // The logout pushes the local page; the sign-in pulls both installs' pages.
            void Relog()
            {
                app.OpenYou();
                ServerLog.WaitUntilQuiet();
                app.Click(app.Read(() => app.Window.BtnContextMenu));
                app.Pick("Logout");
                app.SignIn();
            }
            Relog();
            // The store is resolved again after the sign-in rather than reused from before it.
            store = app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentPageAnnotationDataStore>());
            // Both stroke IDs, the local one and the other install's, must be on the stored page
            // 1.
            app.WaitUntil(() => store.FindBy(part, 1).Result?.DrawElements?.Count(stored => stored.Id == local || stored.Id == other.Id) == 2, "the pull's pages stored");

            // The You menu's Annotations: one row for the part, found by its title, opens it with both strokes.
            var annotations = app.OpenFromYouMenu<Wellevia.ClientApp.Core.ViewModels.User.UserAnnotationsViewModel>(Wellevia.ClientApp.Core.ViewModels.User.UserTabType.Annotations);
            var search = app.Part<RoundedSearchField>(app.Screen, "_searchField");
            // Before any search there is exactly one row for the part.
            app.WaitUntil(() => annotations.Items.Count(item => item.Annotation.InstrumentId == part) == 1, "the part's row");
            app.Type(app.Read(() => search.TextField), "Partita");
            app.WaitUntil(() => annotations.Items.All(item => item.Annotation.InstrumentId != part), "the part's row filtered out");
            app.Type(app.Read(() => search.TextField), "Nachtmusik");
            var table = app.Part<NSTableView>(app.Screen, "tblView");
            // Rows whose view isn't an AnnotationCell give null and are passed over by the
            // null-conditionals; SingleOrDefault stays null until the part's row exists.
            var cello = app.WaitFor(() => Enumerable.Range(0, (int)table.RowCount).Select(row => table.GetView(0, row, true) as AnnotationCell)
                .SingleOrDefault(cell => (cell?.DataContext as AnnotationInfoViewModel)?.Annotation.InstrumentId == part), "the part's row");
            var title = app.Part<NSTextField>(cello, "lblCommentaryTitle");
            Assert.Equal("Eine kleine Nachtmusik", app.Read(() => title.StringValue));
            // The row's view model gives the artist line and the layer name.
            Assert.Equal(new[] { "Artist: Wolfgang Amadeus Mozart", "Cello" }, app.Read(() => new[] { ((AnnotationInfoViewModel)cello.DataContext).Artist, ((AnnotationInfoViewModel)cello.DataContext).LayerName }));
            app.Click(app.Part<ViewWithCommand>(cello, "viewContent"));
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            app.WaitUntil(() => page.ResourceId == part && !viewer.IsScorePageInitInProgress, "the part opened from its row");
            // Both strokes can appear after the page has loaded, so the wait polls all layers for
            // each ID.
            app.WaitUntil(() => new[] { local, other.Id }.All(id => page.ViewModel().AnnotationViewModel.Layers.Any(layer => layer.DrawElements.Any(drawn => drawn.Id == id))), "both installs' strokes");
            store = app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentPageAnnotationDataStore>());
            // Except leaves nothing only if both IDs are stored for page 1.
            Assert.Empty(new[] { local, other.Id }.Except(app.Read(() => store.FindBy(part, 1).Result.DrawElements.Select(stored => stored.Id).ToList())));

            // The two installs' bookmark layers are one: the bar shows both flags, the Layers list one "Bookmarks" that holds the other install's stroke too.
            var bar = app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.BookMarksTool>().Single());
            // Each bookmark becomes a sorted "page:colour" string, so the check doesn't depend on
            // the bar's order: one green and one red flag on page 1.
            Assert.Equal(new[] { "1:" + Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Green, "1:" + Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Red },
                app.Read(() => bar.ViewModel.BookMarks.Select(mark => $"{mark.PageNumber}:{mark.ColorHex}").OrderBy(mark => mark).ToArray()));
            var layers = app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers.AnnotationLayers>().Single());
            app.OnMainThread(() => page.Click("Layers"));
            // The listed layers are read after Layers has been clicked.
            var listed = app.Read(() => layers.ViewModel.ListOfAnnotationLayers.Select(layer => (layer.LayerId, layer.Name)).ToList());
            Assert.Equal(new[] { "Bookmarks" }, listed.Select(layer => layer.Name));
            // The listed layer's ID is that of the layer holding the other install's stroke, so
            // the two bookmark layers became one.
            Assert.Equal(listed.Single().LayerId, app.Read(() => page.ViewModel().AnnotationViewModel.Layers.Single(layer => layer.DrawElements.Any(drawn => drawn.Id == other.Id)).Id));

            // A logout pushes the join; the other install, before it pulls the join, puts a pink flag on its layer and sends its annotation again: the next pull joins it once more, each flag once.
            Relog();
            ServerLog.WaitUntilQuiet();
            // The pink flag is added to the same annotation object pushed before, so the push
            // sends it again under its old ID.
            theirs.Layers[0].Bookmarks.Add(new BookmarkModel { Id = Guid.NewGuid().ToString(), PageNumber = 1, BookMarkType = "BookMark", Color = Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Pink });
            Assert.True(app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentAnnotationSyncApi>()).Push(new[] { theirs }).Result);
            Relog();
            annotationStore = app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentAnnotationDataStore>());
            // There is still a single annotation with a single layer, which now holds more than
            // two flags.
            app.WaitUntil(() => annotationStore.FindBy(part).Result.Single().Layers.Single().Bookmarks.Count > 2, "the other install's new flag pulled");
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            page = OpenPart(app, "CELLO");
            bar = app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.BookMarksTool>().Single());
            // Each of the three flags appears once after the second join.
            Assert.Equal(new[] { "1:" + Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Green, "1:" + Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Pink, "1:" + Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkColor.Red },
                app.Read(() => bar.ViewModel.BookMarks.Select(mark => $"{mark.PageNumber}:{mark.ColorHex}").OrderBy(mark => mark).ToArray()));
        }

        [Fact]
        public void ASharedAnnotationLinkOpensThePartWithTheSharedLayer()
        {
            using var app = new MacApp();
            app.SignIn();
            // Anna's annotation of the viola part's version (synced from another device): a layer
            // with a stroke on the first page. She shares it.
            var annotationId = Guid.NewGuid().ToString();
            var part = new LinkModel { LinkType = Wellevia.Shared.LinkType.Instrument, ResourceRef = "pt-mozart-525-va-v1" };
            var element = new DrawElementModel { Id = Guid.NewGuid().ToString(), LayerId = "layer-bowings", Svg = "M 100 100 L 300 100", Color = "#ff0000", StrokeWidth = 4, Style = "Stroke", TimeAdded = DateTime.UtcNow };
            // The annotation carries the layer but no draw elements; the strokes go through the
            // page sync below.
            Assert.True(app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentAnnotationSyncApi>()).Push(new[] { new InstrumentAnnotationModel { Id = annotationId, Resource = part,
                Layers = new List<LayerModel> { new LayerModel { Id = "layer-bowings", Name = "Bowings", IsVisible = true } } } }).Result);
            // Her other install's row for the page holds a second stroke; a row joined away is deleted.
            var second = new DrawElementModel { Id = Guid.NewGuid().ToString(), LayerId = "layer-bowings", Svg = "M 100 200 L 300 200", Color = "#ff0000", StrokeWidth = 4, Style = "Stroke", TimeAdded = DateTime.UtcNow };
            // Three page rows are pushed for page 1: the first stroke, the second stroke, and a
            // deleted row holding the second stroke again.
            Assert.True(app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationSyncApi>()).Push(new[] { new InstrumentPageAnnotationModel { Id = Guid.NewGuid().ToString(), Resource = part,
                PageNumber = 1, DrawElements = new List<DrawElementModel> { element } }, new InstrumentPageAnnotationModel { Id = Guid.NewGuid().ToString(), Resource = part, PageNumber = 1,
                DrawElements = new List<DrawElementModel> { second } }, new InstrumentPageAnnotationModel { Id = Guid.NewGuid().ToString(), Resource = part, PageNumber = 1, IsDeleted = true,
                DrawElements = new List<DrawElementModel> { second } } }).Result);
            var share = app.Read(() => Mvx.IoCProvider.Resolve<IPlatformInvoke<IShareApi>>())
                .RunAsync(api => api.Save(new ShareInfo { Link = new LinkModel { LinkType = Wellevia.Shared.LinkType.Annotation, ResourceRef = annotationId } })).Result;
            // A null Error means the share was saved.
            Assert.Null(share.Error);

            // The share's link, opened with the app: the part opens on a layer of its own with both installs' shared strokes.
            AppLinkTests.Open(app, "wellevia://annotation/" + annotationId);
            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            app.WaitUntil(() => page.ResourceId == "pt-mozart-525-va-v1" && !viewer.IsScorePageInitInProgress, "the shared part");
            // The shared layer is the current one that holds both strokes.
            var shared = app.WaitFor(() => page.ViewModel().AnnotationViewModel.Layers.FirstOrDefault(layer => layer.IsCurrent && layer.DrawElements.Count == 2), "the shared layer");
            // The layer's name comes from the bookmark manager's list, matched by the shared
            // layer's ID.
            Assert.Equal("Bowings", app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.KdaViewer.IBookmarkManager>().Layers.Single(layer => layer.Id == shared.Id).Name));
        }

        /// <summary>
        /// Signs in as Anna and opens the work promoted in the carousel; then clicks the part on the
        /// work's page: the score page once its pages are read.
        /// </summary>
        internal static ScorePage OpenPart(MacApp app, string part)
        {
            // A fresh app, on the login screen or with no view model yet, signs in and opens the
            // promoted work; otherwise an edition page must already be showing.
            if (app.CurrentViewModel is CustomLoginViewModel || app.CurrentViewModel == null)
            {
                app.SignIn();
                var carousel = app.Part<CarouselView>(app.Screen, "_carouselView");
                // The promoted work is found among the carousel's cells by its title.
                var work = app.WaitFor(() => carousel.CollectionView.Subviews.OfType<CarouselCellView>().FirstOrDefault(cell => cell.LblTitle.StringValue == "Eine kleine Nachtmusik"), "the promoted work");
                app.Click(work.ViewCommand);
            }
            app.WaitForViewModel<EditionViewModel>();
            var parts = app.Part<NSTableView>(app.Screen, "tblParts");
            app.WaitUntil(() => parts.RowCount > 0, "the work's parts");
            // GetView with false returns only views already made, and each of them is cast to
            // PartCell.
            var cells = app.Read(() => Enumerable.Range(0, (int)parts.RowCount).Select(row => (PartCell)parts.GetView(0, row, false)).ToList());
            var labels = cells.Select(cell => app.Part<NSTextField>(cell, "lblPartName")).ToList();
            // FindIndex gives -1 for a name that isn't listed, and indexing the list with -1
            // throws.
            app.Click(cells[labels.FindIndex(label => app.Read(() => label.StringValue) == part)]);

            var viewer = app.WaitForViewModel<FormsScoreViewerViewModel>();
            var page = app.Part<ScorePage>(app.Read(() => app.Screen), "_scorePage");
            // The page is returned once its pages are read; callers that need a specific resource
            // wait for it themselves.
            app.WaitUntil(() => !viewer.IsScorePageInitInProgress, "the score's pages");
            return page;
        }
    }
}
