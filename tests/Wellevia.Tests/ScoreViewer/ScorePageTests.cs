/*
 * Drives the score page through its own controls. Each test opens the preview score, presses tool
 * buttons by name and drags pointer paths. It then checks three things: the view model's draw
 * elements, the painted pixels, and the stores resolved from the IoC container. Store writes are
 * awaited by polling with ScorePageHarness.Eventually until the expected count appears, so the
 * checks do not depend on when saving finishes. ClearState followed by OpenPreview(fresh: false)
 * shows that a result survives reopening and is read back from the stores.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using SkiaSharp;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Views;
using DynamicSymbolType = Wellevia.DynamicSymbols.Models.DynamicSymbolType;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.ScoreViewer
{
    /// <summary>
    /// The score viewer as the program joins it: the page, its tool bar and the tools, against the
    /// score of the server stand-in and the viewer's stores.
    /// </summary>
    public class ScorePageTests
    {
        /// <summary>
        /// A horizontal line at y 60 from x 100 to 220. Its middle, (160, 60), is where the tests
        /// sample for ink.
        /// </summary>
        private static readonly Point[] Stroke = Line(100, 60, 220);

        [Fact]
        public void APenStrokeIsStoredAndDrawnAgainWhenTheScoreIsOpenedAgain() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();
            page.Click("Pen");
            page.Drag(1, Stroke);

            // The default count of 1 waits until the page store holds exactly this one stroke.
            var stored = await StoredElements();
            Assert.Single(stored);

            // After ClearState, the reopened page can only draw the stroke if it loads it from the
            // store.
            page.ClearState();
            var reopened = await ScorePageHarness.OpenPreview(fresh: false);
            Assert.True(IsStroke(reopened.Paint(), 160, 60), "the stored stroke is drawn again");
        });

        [Fact]
        public void UndoTakesTheStrokeBackAndRedoPutsItAgain() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();
            page.Click("Pen");
            page.Drag(1, Stroke);
            await StoredElements(count: 1);

            // Undo must take the stroke out of the view model, out of the painted page and out of
            // the store. Redo must put it back in all three.
            page.Click("Undo");
            Assert.Empty(Elements(page));
            Assert.False(IsStroke(page.Paint(), 160, 60));
            // A count of 0 is also met when the store has no page at all, because StoredElements
            // then returns an empty list.
            Assert.Empty(await StoredElements(count: 0));

            page.Click("Redo");
            Assert.Single(Elements(page));
            Assert.True(IsStroke(page.Paint(), 160, 60));
            Assert.Single(await StoredElements(count: 1));
        });

        [Fact]
        public void TheLassoSelectsTheStrokesWhollyInsideIt() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();
            page.Click("Pen");
            page.Drag(1, Line(100, 60, 180));
            page.Drag(2, Line(100, 200, 180));
            page.Drag(3, Line(200, 120, 420));
            // Sorting by TimeAdded lines the elements up with the order of the three drags.
            var strokes = Elements(page).OrderBy(element => element.TimeAdded).ToList();

            page.Click("Lasso");
            // The lasso spans x 80 to 320 and y 40 to 140. The stroke at y 60 from x 100 to 180
            // lies wholly inside it. The stroke at y 200 lies below it, and the stroke at y 120
            // reaches x 420, past the right edge. So only strokes[0] may be selected.
            page.Drag(4, Loop(80, 40, 320, 140));

            Assert.Equal(new[] { strokes[0].Id }, Elements(page).Where(element => element.IsInLasso).Select(element => element.Id));
        });

        [Fact]
        public void ADynamicSymbolAndAPresetSymbolArePlaced() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();

            page.Click("Dynamic symbols");
            // The symbol menu's choice.
            Mvx.IoCProvider.Resolve<IDynamicSymbolsService>().SelectedSymbolType = DynamicSymbolType.Slur;
            page.Drag(1, Line(100, 300, 260));
            Assert.Contains(Elements(page), element => element.DrawElementType == DrawElementType.DynamicSymbol);

            // The first tap selects the tool, the second opens its panel.
            page.Click("Preset symbols");
            page.Click("Preset symbols");
            var presets = page.ViewModel().AnnotationViewModel.PresetSymbolsViewModel;
            presets.SelectedTab = PresetSymbolTab.Common;
            // The common tab's items arrive later, so the test polls until the list is non-empty.
            var symbols = await ScorePageHarness.Eventually(() => Task.FromResult(presets.CommonViewModel.Items.ToList()), items => items.Count > 0);
            presets.SelectedPresetSymbol = symbols[0];
            // A drag whose start and end are the same point acts as a single tap at (300, 450).
            page.Drag(2, new Point(300, 450), new Point(300, 450));

            var placed = Assert.Single(Elements(page), element => element.DrawElementType == DrawElementType.TapSymbol);
            Assert.Equal(symbols[0].Id, placed.PresetSymbolId);
            // Waits until the store holds as many elements as the page shows, then compares the
            // sorted id lists. This checks that both the dynamic and the preset symbol were saved.
            var stored = await StoredElements(count: Elements(page).Count);
            Assert.Equal(Elements(page).Select(element => element.Id).OrderBy(id => id), stored.Select(element => element.Id).OrderBy(id => id));
        });

        [Fact]
        public void ABookmarkIsToggledOnAndOffAndStored() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();
            Bookmark(page, BookMarkColor.Red);
            Assert.Equal(new[] { 1 }, (await StoredBookmarks(count: 1)).Select(bookmark => bookmark.PageNumber));

            page.ClearState();
            var reopened = await ScorePageHarness.OpenPreview(fresh: false);
            // Pressing the same colour on the reopened page toggles the stored bookmark off, so
            // the store must end up with none.
            Bookmark(reopened, BookMarkColor.Red);
            Assert.Empty(await StoredBookmarks(count: 0));
        });

        [Fact]
        public void AHiddenLayerIsNotDrawn() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();
            page.Click("Pen");
            page.Drag(1, Stroke);
            var strokeLayer = Elements(page).Single().LayerId;

            var add = page.Find<AddAnnotationLayer>().Single().ViewModel;
            add.Name = "Second";
            add.AddOrUpdateLayer.Execute(null);
            // Making the new layer the shown one hides the others.
            page.Find<AnnotationLayers>().Single().ViewModel.SetBookmarkLayer.Execute(add.SelectedLayer.Id);

            Assert.False(IsStroke(page.Paint(), 160, 60), "the hidden layer's stroke is not drawn");
            var annotations = Mvx.IoCProvider.Resolve<IInstrumentAnnotationDataStore>();
            // Polls the annotation store until the stroke's layer is saved as not visible. The
            // comparison with true turns a missing annotation or layer list into false.
            var stored = await ScorePageHarness.Eventually(async () => (await annotations.FindBy(ScorePageHarness.Preview)).SingleOrDefault(),
                annotation => annotation?.Layers?.Any(layer => layer.Id == strokeLayer && !layer.IsVisible) == true);
            Assert.False(stored.Layers.Single(layer => layer.Id == strokeLayer).IsVisible);
        });

        private static Point[] Line(double fromX, double y, double toX)
        {
            // Seven evenly spaced points, ends included. For example, Line(100, 60, 220) gives x
            // values 100, 120, up to 220, all at y 60.
            return Enumerable.Range(0, 7).Select(i => new Point(fromX + (toX - fromX) * i / 6, y)).ToArray();
        }

        private static Point[] Loop(double left, double top, double right, double bottom)
        {
            // The first corner is repeated so that zipping the array with itself shifted by one
            // yields the four closed sides.
            var corners = new[] { new Point(left, top), new Point(right, top), new Point(right, bottom), new Point(left, bottom), new Point(left, top) };
            // Each side gives 8 points from its start up to, but not including, its end. Appending
            // the first corner closes the path, giving 33 points. For example, the top side from
            // 80 to 320 steps by 30.
            return corners.Zip(corners.Skip(1), (from, to) => Enumerable.Range(0, 8).Select(i => new Point(from.X + (to.X - from.X) * i / 8, from.Y + (to.Y - from.Y) * i / 8)))
                .SelectMany(points => points).Append(corners[0]).ToArray();
        }

        private static List<DrawElement> Elements(ScorePage page)
        {
            // Collects elements from every layer, whether that layer is shown or hidden.
            return page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList();
        }

        /// <summary>
        /// Whether the pixel under the point (in the view's points) has the pen's blue-grey.
        /// </summary>
        private static bool IsStroke(SKBitmap pixels, double x, double y)
        {
            // Converts view points to bitmap pixels. At a scaling factor of 2, the point (160, 60)
            // samples pixel (320, 120).
            var scale = Device.Info.ScalingFactor;
            var pixel = pixels.GetPixel((int)(x * scale), (int)(y * scale));
            // White fails because its red is 255. A stroke pixel must have red below 200 and more
            // blue than red.
            return pixel.Red < 200 && pixel.Blue > pixel.Red;
        }

        private static async Task<List<Wellevia.ClientApp.ScoreViewer.Shared.Models.DrawElementDto>> StoredElements(int count = 1)
        {
            var store = Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
            // Polls page 1 of the preview score until its element count equals count. A missing
            // page or list counts as 0.
            var page = await ScorePageHarness.Eventually(() => store.FindBy(ScorePageHarness.Preview, 1), stored => (stored?.DrawElements?.Count ?? 0) == count);
            return page?.DrawElements?.ToList() ?? new List<Wellevia.ClientApp.ScoreViewer.Shared.Models.DrawElementDto>();
        }

        private static void Bookmark(ScorePage page, string color)
        {
            // Single throws unless exactly one button in the bookmarks tool carries this colour as
            // its command parameter.
            var button = page.Find<BookMarksTool>().Single().Find<Button>().Single(item => Equals(item.CommandParameter, color));
            ((IButtonController)button).SendClicked();
        }

        private static async Task<List<Wellevia.ClientApp.ScoreViewer.Shared.Models.BookMarkDto>> StoredBookmarks(int count)
        {
            var store = Mvx.IoCProvider.Resolve<IInstrumentAnnotationDataStore>();
            // Gathers the bookmarks of every layer of every stored annotation, reading a null
            // layer or bookmark list as empty, and polls until their total equals count.
            var bookmarks = await ScorePageHarness.Eventually(async () => (await store.FindBy(ScorePageHarness.Preview)).SelectMany(annotation => annotation.Layers ?? new List<Wellevia.ClientApp.ScoreViewer.Shared.Models.LayerDto>())
                .SelectMany(layer => layer.Bookmarks ?? new List<Wellevia.ClientApp.ScoreViewer.Shared.Models.BookMarkDto>()).ToList(), found => found.Count == count);
            return bookmarks;
        }
    }
}
