/*
 * Two tests drive the running Mac app's score viewer through its page list. Each opens a part with
 * ScoreViewerTests.OpenPart, clicks the palette's "Pages" button and takes the single KdaListView
 * under the page's KdaView. The first test decodes each cell's thumbnail and taps a row to change
 * the page. The second switches part through the navigator popup, then checks that the same list
 * now holds the new score's pages.
 */
using System.Linq;
using System.Threading;
using KdaViewer;
using MvvmCross;
using SkiaSharp;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The viewer's list of pages (thumbnails) in the running app, opened from the navbar.
    /// </summary>
    public class ViewerThumbnailsTests
    {
        [Fact]
        public void ThePagesButtonListsEachPageWithItsPictureAndATapShowsThatPage()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");

            app.OnMainThread(() => page.Click("Pages"));
            var list = app.Read(() => page.KdaView().Find<KdaListView>().Single());
            Assert.True(app.Read(() => list.IsVisible), "the list of pages");
            var cells = app.Read(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<KdaCell>().ToList());
            Assert.Equal(2, cells.Count);

            // The host's table shows the rows: each cell appears and shows its page's picture, the
            // page drawn small, dark notes on white.
            app.WaitUntil(() => !list.IsLoading, "the thumbnails");
            // The cells are told they appear only after the list stops loading.
            app.OnMainThread(() => cells.ForEach(cell => ((ICellController)cell).SendAppearing()));
            foreach (var cell in cells)
            {
                var source = app.WaitFor(() => cell.View.FindByName<Image>("PageThumbnail").Source as StreamImageSource, "the picture of page " + cell.PageModel.PageNumber);
                // The thumbnail stream is decoded back to pixels; using disposes the bitmap at the
                // end of each pass.
                using var picture = SKBitmap.Decode(source.Stream(CancellationToken.None).Result);
                Assert.Equal(200, picture.Width);
                Assert.Contains(picture.Pixels, pixel => pixel == SKColors.White);
                // A dark pixel here means every channel is below 100, so 255,255,255 white fails
                // and 0,0,0 black passes.
                Assert.Contains(picture.Pixels, pixel => pixel.Red < 100 && pixel.Green < 100 && pixel.Blue < 100);
            }

            // A tap on the second shows page 2, and the list goes.
            app.OnMainThread(() => list.NotifyRowTapped(1, cells[1]));
            // Row index 1 maps to page 2, as PageCurrent counts from 1.
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page");
            Assert.False(app.Read(() => list.IsVisible));
        }

        [Fact]
        public void ThePagesButtonAfterAPartSwitchedInTheNavigatorListsThatPartsPages()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLA");
            app.OnMainThread(() => page.Click("Pages"));
            var list = app.Read(() => page.KdaView().Find<KdaListView>().Single());
            Assert.Equal(2, app.Read(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<KdaCell>().ToList()).Count);

            // The navigator's parts tab switches to the full score, shown on its page; Pages then lists its four pages.
            var button = app.Read(() => page.Find<NavbarView>().Single().GetNavButton());
            // The nav button is tapped by firing its single tap recognizer directly.
            app.OnMainThread(() => ((TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
            var popup = app.WaitFor(() => app.Window.ActivePopups.OfType<ScoreViewerNavigatorPopup>().FirstOrDefault(), "the navigator");
            var navigator = app.Read(() => (NavigatorPopupViewModel)popup.ViewModel);
            // Parts is null until the navigator has loaded them, hence the null check inside the
            // wait.
            var score = app.WaitFor(() => navigator.Parts?.Parts.FirstOrDefault(part => part.Title == "Full score"), "the edition's parts");
            app.OnMainThread(() => score.SelectCommand.Execute(null));
            // Both conditions are needed: the resource can switch before the view model finishes
            // loading the new pages.
            app.WaitUntil(() => page.ResourceId == score.ScoreOpenInfo.ResourceId && !page.ViewModel().IsLoading, "the full score");
            Assert.False(app.Read(() => list.IsVisible), "the page list left open");
            app.OnMainThread(() => page.Click("Pages"));
            // The app runs on: the full score's thumbnails come.
            app.WaitUntil(() => !list.IsLoading, "the thumbnails");
            var pages = app.Read(() => Mvx.IoCProvider.Resolve<IScoreContext>().Score.Pages.ToList());
            Assert.Equal(4, pages.Count);
            // Assert.Equal compares in order, so the cells must follow the score context's page
            // order.
            Assert.Equal(pages, app.Read(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<KdaCell>().Select(cell => cell.PageModel).ToList()));
        }
    }
}
