using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The viewer's bookmark tool bar in the running app: flags, repeat marks and skipped pages.
    /// </summary>
    public class ViewerBookmarkTests
    {
        [Fact]
        public void ARepeatMarkAndTwoFlagsAreStoredAndReadAgainAndASkippedPageIsPassedOver()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "FULL SCORE");
            var part = app.Read(() => page.ResourceId);
            // The part has no bookmarks yet: the bar is reached from the bookmark icon.
            var bar = app.Read(() => page.Find<BookMarksTool>().Single());
            Assert.False(app.Read(() => bar.IsVisible));
            app.OnMainThread(() => page.Click("Bookmarks"));
            Assert.True(app.Read(() => bar.IsVisible && page.Find<BookmarkControl>().Single().IsVisible));
            Press(app, page, BookMarkColor.Red);
            Press(app, page, BookMarkColor.Blue);
            // "|:" pressed again takes the repeat mark off.
            var manager = app.Read(() => Mvx.IoCProvider.Resolve<IBookmarkManager>());
            Press(app, page, "|:");
            Press(app, page, "|:");
            Assert.DoesNotContain(app.Read(() => manager.Bookmarks.Select(mark => mark.BookMarkType).ToList()), type => type == BookMarkType.RepeatStart);
            Press(app, page, "|:");
            // The second page is skipped.
            app.OnMainThread(() => page.HandleMoveRightInput());
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page");
            Press(app, page, "Skip");
            var store = app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentAnnotationDataStore>());
            app.WaitUntil(() => store.FindBy(part).Result.SelectMany(annotation => annotation.Layers).SelectMany(layer => layer.Bookmarks).Count() == 4, "the marks stored");

            // Opened again, the part has its marks, and the page turn from the first page passes over the second.
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            page = ScoreViewerTests.OpenPart(app, "FULL SCORE");
            app.WaitUntil(() => manager.Bookmarks.Count() == 4, "the marks read again");
            Assert.Equal(new[] { "1:BookMark:" + BookMarkColor.Blue, "1:BookMark:" + BookMarkColor.Red, "1:RepeatStart:", "2:Skip:" },
                app.Read(() => manager.Bookmarks.Select(mark => $"{mark.PageNumber}:{mark.BookMarkType}:{mark.ColorHex}").OrderBy(mark => mark).ToArray()));
            Assert.Equal(1, app.Read(() => page.KdaView().ViewState.PageCurrent));
            app.OnMainThread(() => page.HandleMoveRightInput());
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 3, "the third page");
        }

        /// <summary>Presses the bookmark tool's button of the colour or text.</summary>
        internal static void Press(MacApp app, ScorePage page, string button) => app.OnMainThread(() =>
            ((IButtonController)page.Find<BookMarksTool>().Single().Find<Button>().Single(item => Equals(item.CommandParameter, button) || item.Text == button)).SendClicked());
    }
}
