using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.Carousel;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Mac.Views.Printing;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The work page and its parts, opened from the discover screen's carousel in the running app;
    /// a part's movements button lists its movements, the page shows the related music, a part's
    /// library button saves and removes the work, its menu shares it, goes to its artist, prints all
    /// its parts, adds it and its first part to a playlist, prints and stores offline its first part, the
    /// artist's name goes to its artist too, and the related strip's "View all" lists the related works.
    /// </summary>
    public class WorkPageTests
    {
        [Fact]
        public void CarouselOpensAWorkThatListsItsParts()
        {
            using var app = new MacApp();
            app.SignIn();

            // The carousel in the discover screen's header shows the promoted work.
            var carousel = app.Part<CarouselView>(app.Screen, "_carouselView");
            var items = carousel.CollectionView;
            var work = app.WaitFor(() => items.Subviews.OfType<CarouselCellView>().FirstOrDefault(cell => cell.LblTitle.StringValue == "Eine kleine Nachtmusik"), "the promoted work");
            Assert.Equal("Wolfgang Amadeus Mozart", app.Read(() => work.LblDescription.StringValue));

            app.Click(work.ViewCommand);
            var edition = app.WaitForViewModel<EditionViewModel>();

            // One row for each part the server holds, the part's name in capitals.
            var parts = app.Part<NSTableView>(app.Screen, "tblParts");
            app.WaitUntil(() => parts.RowCount == 5, "the work's parts");
            var cells = app.Read(() => Enumerable.Range(0, (int)parts.RowCount).Select(row => (PartCell)parts.GetView(0, row, false)).ToList());
            Assert.Equal(new[] { "FULL SCORE", "VIOLIN I", "VIOLIN II", "VIOLA", "CELLO" },
                cells.Select(cell => app.Part<NSTextField>(cell, "lblPartName")).Select(label => app.Read(() => label.StringValue)));
            Assert.Same(edition.Parts[2], app.Read(() => cells[2].DataContext));

            // Violin I has two movements: its movements button opens their list.
            var movements = app.Part<NSTableView>(cells[1], "tblMovements");
            app.Click(app.Part<ViewWithCommand>(cells[1], "btnMovements"));
            app.WaitUntil(() => movements.RowCount == 2, "the part's movements");
            Assert.Equal(new[] { "Allegro", "Romanze" }, Enumerable.Range(0, 2)
                .Select(row => app.Part<NSTextField>(app.Read(() => movements.GetView(0, row, true)), "lbl")).Select(label => app.Read(() => label.StringValue)));
            var movementsLabel = app.Part<NSTextField>(cells[1], "lblMovements");
            Assert.Equal("Hide movements", app.Read(() => movementsLabel.StringValue));

            // The related music strip lists the works related to this one.
            var related = app.Part<StripView>(app.Screen, "relatedMusic");
            var relatedItems = app.Part<NSCollectionView>(related, "collectionView");
            app.WaitUntil(() => (relatedItems.DataSource as StripCellSource)?.Items.Count >= 3, "the related music");

            // The page's menu shares the work: the share menu offers its link.
            var before = NSSharingServicePicker.LastShown;
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewWithCommandInstrumentation"));
            app.Pick("Share");
            var picker = app.WaitFor(() => NSSharingServicePicker.LastShown != before ? NSSharingServicePicker.LastShown : null, "the share menu");
            Assert.StartsWith("https://www.musicscores.example/share?ref=", picker.Items[0].ToString());

            // The related strip's "View all" label lists the related works.
            var viewAll = app.Part<WelleviaTextField>(related, "lblViewAll");
            Assert.Equal("View all", app.Read(() => viewAll.StringValue));
            app.OnMainThread(() => viewAll.MouseDown(null));
            app.WaitForViewModel<ContentStripAllViewModel>();
            var all = app.Part<NSTableView>(app.Screen, "tblView");
            app.WaitUntil(() => all.RowCount >= 3, "the related works");
            var titles = app.Read(() => Enumerable.Range(0, (int)all.RowCount).Select(row => all.GetView(0, row, true)).ToList())
                .Select(row => app.Part<NSTextField>(row, "txtFldTitle")).Select(title => app.Read(() => title.StringValue));
            Assert.Contains("Clarinet Concerto in A major", titles);
            // Back returns to the work.
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());

            // The menu's Go to artist, and the artist's name on the page, open the work's artist; Back returns to the work.
            foreach (var goToArtist in new Action[] { () => { app.Click(app.Part<ViewWithCommand>(app.Screen, "viewWithCommandInstrumentation")); app.Pick("Go to artist"); },
                () => app.Click(app.Part<ViewWithCommand>(app.Screen, "artistButton")) })
            {
                goToArtist();
                app.WaitForViewModel<ArtistViewModel>();
                var artist = app.Part<ArtistHeader>(app.Screen, "_header");
                app.WaitUntil(() => artist.Title.StringValue == "Wolfgang Amadeus Mozart", "the work's artist");
                app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
                app.Click(app.Window.SegmentControlBackForward);
                Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());
            }

            // The menu's Print all parts opens the print window at the work's parts, with its Print All; Cancel returns to the work.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewWithCommandInstrumentation"));
            app.Pick("Print all parts");
            var print = app.WaitForViewModel<MainPrintViewModel>();
            var tabs = app.Part<NSTabView>(app.Screen, "tabView");
            var editionPrint = app.WaitFor(() => tabs.Selected?.ViewController as WorktitlePrintView, "the work's print window");
            var printParts = app.Part<NSTableView>(editionPrint, "layersTableView");
            app.WaitUntil(() => printParts.RowCount == 5, "the work's parts to print");
            var printAll = app.Part<RoundedButton>(editionPrint, "_btn");
            Assert.Equal("Print All", app.Read(() => printAll.StringValue));
            Assert.Contains("Violin I", app.Read(() => Enumerable.Range(0, (int)printParts.RowCount).SelectMany(row => printParts.GetView(0, row, true).Subviews.OfType<NSTextField>()).Select(field => field.StringValue).ToList()));
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));
            Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());

            // The menu's part entries act on the work's first part: Print opens its print window, whose page selection shows its four pages.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewWithCommandInstrumentation"));
            app.Pick("Print");
            print = app.WaitForViewModel<MainPrintViewModel>();
            tabs = app.Part<NSTabView>(app.Screen, "tabView");
            var instrumentView = app.WaitFor(() => tabs.Selected?.ViewController as InstrumentPrintView, "the part's print window");
            app.Click(app.Part<ViewWithCommand>(instrumentView, "viewPageSelection"));
            var selector = app.WaitFor(() => tabs.Selected?.ViewController as PageSelectorPrintView, "the page selector");
            var pages = app.Part<NSCollectionView>(selector, "pagesCollectionView");
            var lastPage = app.WaitFor(() => print.PageSelectorWindow.Pages.TotalPages == 4 ? pages.ItemAtIndex(3)?.View as PrintPageCell : null, "the part's pages");
            var pageNumber = app.Part<NSTextField>(lastPage, "pageNumberLabel");
            Assert.Equal("4", app.Read(() => pageNumber.StringValue));
            app.Click(app.Part<ViewWithCommand>(app.Screen, "cancel"));
            Assert.Same(edition, app.WaitForViewModel<EditionViewModel>());

            // Its Store offline queues the part.
            app.Click(app.Part<ViewWithCommand>(app.Screen, "viewWithCommandInstrumentation"));
            app.Pick("Store offline");
            app.WaitUntil(() => app.Log.Contains("Successfully queued"), "the part queued");

            // The menu's Add to playlist adds the work, and the part's, below the divider, its first part.
            var playlists = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>();
            var name = "Work page " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var id = playlists.Invoke(api => api.Create(new PlaylistCreateModel { Title = name, Items = new List<PlaylistItemLinkModel>() })).Result.Id;
            try
            {
                foreach (var entry in new[] { 0, 1 })
                {
                    app.Click(app.Part<ViewWithCommand>(app.Screen, "viewWithCommandInstrumentation"));
                    app.WaitForViewModel<ContextMenuViewModel>();
                    var entries = app.Part<NSTableView>(app.Screen, "tblView");
                    var row = app.Read(() => Enumerable.Range(0, (int)entries.RowCount).Where(i => ((NSTextField)entries.GetView(0, i, false)).StringValue == "Add to playlist").ElementAt(entry));
                    app.OnMainThread(() => entries.SelectRow(row, false));
                    var add = app.WaitFor(() => app.Window.ActivePopups.OfType<AddToPlaylistPopup>().FirstOrDefault(), "the add-to-playlist popup");
                    var rows = app.Part<NSTableView>(add, "tblView");
                    var source = app.Read(() => (LibraryItemsTableSource<PlaylistInfoViewModel, AddToPlaylistCell>)rows.Source);
                    app.WaitUntil(() => Enumerable.Range(0, (int)rows.RowCount).Any(i => ((PlaylistInfoViewModel)source.GetItemAt(i)).Title == name), "the playlist's row");
                    var playlistRow = app.Read(() => Enumerable.Range(0, (int)rows.RowCount).First(i => ((PlaylistInfoViewModel)source.GetItemAt(i)).Title == name));
                    app.OnMainThread(() => rows.SelectRow(playlistRow, false));
                    app.WaitUntil(() => app.Window.ActivePopups.Count == 0, "the popup to close");
                    Assert.True(SpinWait.SpinUntil(() => playlists.Invoke(api => api.GetItems(id)).Result.Count == entry + 1, TimeSpan.FromSeconds(10)));
                }
                Assert.Equal(new[] { "ed000002-0000-0000-0000-000000052500", "pt-mozart-525-score-v1" }, playlists.Invoke(api => api.GetItems(id)).Result.Select(item => item.Link.ResourceRef));
            }
            finally
            {
                playlists.Invoke(api => api.Delete(id, CancellationToken.None)).Wait();
            }

            // A click on a part selects its row.
            app.Click(cells[2]);
            Assert.Equal(2, app.Read(() => (int)parts.SelectedRow));

            // The work is in the user's library: a part's library button takes it out, and again puts it back.
            app.WaitUntil(() => edition.IsSaved, "the work's saved state");
            var addToLibrary = app.Part<NSView>(cells[2], "viewCommandAddToLibrary");
            app.Click(addToLibrary);
            app.WaitUntil(() => !edition.IsSaved, "the work out of the library");
            Assert.False(Mvx.IoCProvider.Resolve<ILibraryService>().CheckIsInLibrary(new LinkModel { LinkType = LinkType.Edition, ResourceRef = "ed000002-0000-0000-0000-000000052500" }).Result);
            app.Click(addToLibrary);
            app.WaitUntil(() => edition.IsSaved, "the work back in the library");
        }
    }
}
