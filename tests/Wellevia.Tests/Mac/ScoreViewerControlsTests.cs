using System.Collections.Generic;
using System.Linq;
using AppKit;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The score viewer's own controls in the running app: touches sent through the score view's
    /// touch effect as the Mac touch recognizer sends them, and the viewer's buttons.
    /// </summary>
    public class ScoreViewerControlsTests
    {
        [Fact]
        public void AClickAtTheRightEdgeTurnsThePage()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var width = app.Read(() => page.KdaView().Width);

            // On the first page a fast drag from left to right turns no page, and the page stays where it was.
            var right = app.Read(() => DrawnRight(page));
            app.OnMainThread(() => page.Drag(3, Enumerable.Range(0, 5).Select(i => new Point(100 + 150 * i, 300)).ToArray()));
            Assert.Equal(right, app.Read(() => DrawnRight(page)));
            Assert.Equal(1, app.Read(() => page.KdaView().ViewState.PageCurrent));

            app.OnMainThread(() => page.Drag(1, new Point(width - 20, 300), new Point(width - 20, 300)));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page");

            // The left arrow key turns back.
            app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.KeyDown, KeyCode = 123 }));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 1, "the first page again");

            // A fast drag from right to left turns to the next page, shown in the view.
            app.OnMainThread(() => page.Drag(2, Enumerable.Range(0, 5).Select(i => new Point(width - 100 - 150 * i, 300)).ToArray()));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page after the drag");
            Assert.InRange(app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.TransX), 0, width / 2);
        }

        [Fact]
        public void TheNavigationButtonOnTheSecondPageShowsTheSecondPageInNavigationMode()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "FULL SCORE");
            app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.KeyDown, KeyCode = 124 }));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page");
            var viewer = app.Read(() => page.KdaView());
            var width = app.Read(() => viewer.Width);

            // On the fresh page a click at the score's middle or edges reaches the score, one at the navbar's Navigator or Annotate that button.
            AssertClicksReachTheScoreAndTheNavbar(app, page);

            // Back on the fresh page changes nothing: the mode is off until the Navigation button turns it on.
            (bool, AnnotationPalette) Shown() => (page.Find<TitleBar>().Single().IsVisible, page.Find<PaletteView>().Single().Position);
            var shown = app.Read(Shown);
            app.OnMainThread(() => page.Click("Back"));
            Assert.Equal(shown, app.Read(Shown));

            // The navigation mode's view replaces the viewer's, on the same page, drawn.
            app.OnMainThread(() => page.Click("Navigation"));
            Assert.NotSame(viewer, app.Read(() => page.KdaView()));
            Assert.Equal(2, app.Read(() => page.KdaView().ViewState.PageCurrent));
            app.WaitUntil(() => page.Paint().Pixels.Any(pixel => pixel.Alpha == 255 && pixel.Red < 100 && pixel.Green < 100 && pixel.Blue < 100), "the second page drawn");
            // A click reaches the reaction button, beside the mode's toolbar.
            AssertAClickReaches(app, app.Read(() => page.Find<InstrumentReactionView>().Single().Content));
            // Whole and in the middle of the view, as at fit (and so after Back).
            var height = app.Read(() => viewer.Height);
            void AssertPageCentred()
            {
                var shown = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.MapRect(SkiaSharp.SKRect.Create(page.KdaView().CurrentPage.PageModel.Width, page.KdaView().CurrentPage.PageModel.Height)));
                Assert.True(shown.Left > -1 && shown.Top > -1 && shown.Right < width + 1 && shown.Bottom < height + 1 && System.Math.Abs(shown.MidX - width / 2) < 1, $"the page at {shown}");
            }
            AssertPageCentred();

            // The left arrow key turns back a page in it.
            app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.KeyDown, KeyCode = 123 }));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 1, "the first page in navigation mode");

            // A click at the right edge turns one page on, and Escape leaves the mode as Back does.
            app.OnMainThread(() => MouseClick(page, new Point(width - 20, 300)));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page by a click in navigation mode");
            System.Threading.Thread.Sleep(500);
            Assert.Equal(2, app.Read(() => page.KdaView().ViewState.PageCurrent));
            app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.KeyDown, KeyCode = 53 }));
            Assert.False(app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.AnnotationStateToolbar>().Single().IsVisible));

            // Back leaves the navigation mode (its toolbar goes) on the page shown; a click at the edge turns the page.
            app.OnMainThread(() => page.Click("Navigation"));
            app.OnMainThread(() => page.Click("Back"));
            Assert.False(app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.AnnotationStateToolbar>().Single().IsVisible));
            Assert.Equal(2, app.Read(() => page.KdaView().ViewState.PageCurrent));
            AssertPageCentred();
            app.OnMainThread(() => MouseClick(page, new Point(width - 20, 300)));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 3, "the third page by a click in the viewer");
            AssertClicksReachTheScoreAndTheNavbar(app, page);

            // After Annotate a click reaches the palette's Pen; the Layers button opens the layers panel, and a click reaches its Close.
            app.OnMainThread(() => page.Click("Annotate"));
            AssertAClickReaches(app, app.Read(() => page.Find<PaletteView>().Single().Find<Button>().Single(button => button.Text == "Pen")));
            app.OnMainThread(() => ((IButtonController)((Grid)page.Content).Children.OfType<Button>().Single(button => button.Text == "Layers")).SendClicked());
            var close = app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers.AnnotationLayers>().Single().Find<Button>().Single(button => button.Text == "Close"));
            AssertAClickReaches(app, close);
            // The palette's Layers opens the same panel; once it is closed a click at the score's middle reaches the score again.
            app.OnMainThread(() => ((IButtonController)close).SendClicked());
            Button PaletteButton(string text) => page.Find<PaletteView>().Single().Find<Button>().Single(button => button.Text == text);
            app.OnMainThread(() => ((IButtonController)PaletteButton("Layers")).SendClicked());
            AssertAClickReaches(app, close);
            app.OnMainThread(() => ((IButtonController)close).SendClicked());
            var score = app.Read(() => page.KdaView());
            AssertAClickReaches(app, score);
            // The palette's Close closes it: a click just below the top bar, where the palette was, reaches the score.
            app.OnMainThread(() => ((IButtonController)PaletteButton("Close")).SendClicked());
            AssertAClickReaches(app, score, 0, app.Read(() => 48 - score.Height / 2));
            // The navigation mode's Navigator opens the dynamic symbols menu; after Back the palette's Layers opens the panel, and a click reaches its Close.
            app.OnMainThread(() => page.Click("Navigation"));
            var navigator = app.Read(() => page.Find<NavbarView>().Single().GetNavButtonInNavigationMode());
            app.OnMainThread(() => ((TapGestureRecognizer)navigator.TapGestureRecognizers.Single()).SendTapped(navigator));
            app.OnMainThread(() => page.Click("Back"));
            app.OnMainThread(() => ((IButtonController)PaletteButton("Layers")).SendClicked());
            AssertAClickReaches(app, close);
        }

        /// <summary>
        /// Hit tests from the window, as the host routes a click: at the score's middle and near its left and right edges (over
        /// the page-turn strips) it finds the score, at the navbar's Navigator and Annotate and at the Back bar's Back that button.
        /// </summary>
        private static void AssertClicksReachTheScoreAndTheNavbar(MacApp app, Wellevia.ClientApp.ScoreViewer.Views.ScorePage page)
        {
            var score = app.Read(() => page.KdaView());
            var edge = app.Read(() => score.Width / 2 - 20);
            foreach (var x in new[] { 0, -edge, edge })
                AssertAClickReaches(app, score, x);
            var navbar = app.Read(() => page.Find<NavbarView>().Single());
            foreach (var button in app.Read(() => new VisualElement[] { navbar.GetNavButton(), navbar.Find<Button>().Single(candidate => candidate.Text == "Annotate"), page.Find<BackButtonNavBar>().Single().Content }))
                AssertAClickReaches(app, button);
        }

        /// <summary>
        /// A hit test from the window, as the host routes a click, at the element's centre (x to its right, y below it) finds the element's view.
        /// </summary>
        internal static void AssertAClickReaches(MacApp app, VisualElement element, double x = 0, double y = 0)
        {
            Point Centre(VisualElement element)
            {
                var centre = new Point(element.Width / 2, element.Height / 2);
                for (; element != null; element = element.Parent as VisualElement)
                    centre = centre.Offset(element.X, element.Y);
                return centre;
            }
            // The views of the window's content from the top down, and the Forms elements of the hit view's renderer and its superviews.
            IEnumerable<Element> Hit(Point point)
            {
                var hit = app.Window.ContentView.Subviews.Reverse().Select(view => view.HitTest(new CoreGraphics.CGPoint(point.X, point.Y))).FirstOrDefault(view => view != null);
                for (var view = hit; view != null; view = view.Superview)
                    if (view.GetType().GetProperty("Element")?.GetValue(view) is Element element)
                        yield return element;
            }
            Assert.Contains(element, app.Read(() => Hit(Centre(element).Offset(x, y)).ToList()));
        }

        /// <summary>
        /// A mouse click on the score view at the point (in the view's points), through the touch recognizer that the
        /// Mac touch effect added to the view.
        /// </summary>
        internal static void MouseClick(Wellevia.ClientApp.ScoreViewer.Views.ScorePage page, Point point)
        {
            static IEnumerable<NSView> Views(NSView view) => view.Subviews.SelectMany(Views).Prepend(view);
            var recognizer = Views(NSApplication.SharedApplication.MainWindow.ContentView).SelectMany(view => view.GestureRecognizers)
                .Single(candidate => candidate.GetType().Name == "TouchRecognizer");
            var bounds = page.KdaView().Bounds;
            var origin = recognizer.View.ConvertPointFromView(new CoreGraphics.CGPoint(0, 0), null);
            var click = new NSEvent { LocationInWindow = new CoreGraphics.CGPoint(point.X + bounds.X - origin.X, point.Y + bounds.Y - origin.Y) };
            recognizer.MouseDown(click);
            recognizer.MouseUp(click);
        }

        [Fact]
        public void ADragAfterALongDragPansThePageByWhatWasDragged()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var view = app.Read(() => page.KdaView());
            var effect = app.Read(() => view.Effects.OfType<TouchEffect>().Single());
            // A drag as the mouse makes it, one step every 100 ms.
            void SlowDrag(long id, params Point[] points)
            {
                for (var i = 0; i < points.Length; i++)
                {
                    var type = i == 0 ? TouchActionType.Pressed : i == points.Length - 1 ? TouchActionType.Released : TouchActionType.Moved;
                    app.OnMainThread(() => effect.OnTouchAction(view, new TouchActionEventArgs(id, type, points[i], type != TouchActionType.Released)));
                    System.Threading.Thread.Sleep(100);
                }
            }

            // A drag of a second, then a shorter one: the second moves the page by what it dragged.
            SlowDrag(1, Enumerable.Range(0, 11).Select(i => new Point(900 - 30 * i, 300)).ToArray());
            var right = app.Read(() => DrawnRight(page));
            SlowDrag(2, new Point(700, 300), new Point(670, 300), new Point(640, 300), new Point(610, 300), new Point(610, 300));
            Assert.InRange(app.Read(() => DrawnRight(page)), right - 92, right - 88);

            // A drag begun within half a second of the press before it pans all the same.
            right = app.Read(() => DrawnRight(page));
            app.OnMainThread(() => page.Drag(3, new Point(700, 300), new Point(670, 300), new Point(670, 300)));
            System.Threading.Thread.Sleep(300);
            SlowDrag(4, new Point(700, 300), new Point(670, 300), new Point(640, 300), new Point(610, 300), new Point(610, 300));
            Assert.InRange(app.Read(() => DrawnRight(page)), right - 122, right - 118);

            // After three fingers pressed and lifted, a one-finger drag pans the page again.
            foreach (var type in new[] { TouchActionType.Pressed, TouchActionType.Released })
                foreach (var finger in new long[] { 5, 6, 7 })
                    app.OnMainThread(() => effect.OnTouchAction(view, new TouchActionEventArgs(finger, type, new Point(500 + 20 * finger, 300), type != TouchActionType.Released)));
            System.Threading.Thread.Sleep(1500);
            right = app.Read(() => DrawnRight(page));
            SlowDrag(8, new Point(700, 300), new Point(670, 300), new Point(640, 300), new Point(610, 300), new Point(610, 300));
            Assert.InRange(app.Read(() => DrawnRight(page)), right - 92, right - 88);
        }

        /// <summary>
        /// How far right the score's dark paths reach, as the view paints them.
        /// </summary>
        private static int DrawnRight(Wellevia.ClientApp.ScoreViewer.Views.ScorePage page)
        {
            var pixels = page.Paint();
            var all = pixels.Pixels;
            return Enumerable.Range(0, all.Length).Where(i => all[i].Alpha == 255 && all[i].Red < 100 && all[i].Green < 100 && all[i].Blue < 100).Select(i => i % pixels.Width).DefaultIfEmpty().Max();
        }

        [Fact]
        public void AMagnificationZoomsAroundThePointer()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var fitted = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix);
            var pointer = new Point(300, 200);
            var under = app.Read(() => fitted.Invert().MapPoint((float)pointer.X, (float)pointer.Y));

            var view = app.Read(() => page.KdaView());
            var effect = app.Read(() => view.Effects.OfType<TouchEffect>().Single());
            app.OnMainThread(() => effect.OnScaleGesture(pointer, view.Bounds, 2f));
            var zoomed = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix);
            Assert.True(zoomed.ScaleX > fitted.ScaleX * 1.05, $"zoomed from {fitted.ScaleX} to {zoomed.ScaleX}");
            // The point of the page under the pointer stays under it.
            var stays = zoomed.MapPoint(under);
            Assert.InRange(stays.X, pointer.X - 1, pointer.X + 1);
            Assert.InRange(stays.Y, pointer.Y - 1, pointer.Y + 1);

            // The mouse wheel zooms too: up in, down out.
            app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.ScrollWheel, ScrollingDeltaY = 4, LocationInWindow = new CoreGraphics.CGPoint(pointer.X, pointer.Y) }));
            var wheeled = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix);
            Assert.True(wheeled.ScaleX > zoomed.ScaleX * 1.05, $"zoomed by the wheel from {zoomed.ScaleX} to {wheeled.ScaleX}");
            app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.ScrollWheel, ScrollingDeltaY = -4, LocationInWindow = new CoreGraphics.CGPoint(pointer.X, pointer.Y) }));
            Assert.True(app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX) < wheeled.ScaleX * 0.95, "zoomed out by the wheel");

            // It never gets smaller than the view fits the page.
            app.OnMainThread(() => { for (var i = 0; i < 10; i++) effect.OnScaleGesture(pointer, view.Bounds, -2f); });
            Assert.InRange(app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX), fitted.ScaleX * 0.999, fitted.ScaleX * 1.001);

            // A pinch on the trackpad, in two steps, zooms in; once it ends, the score's touches work again.
            static IEnumerable<NSView> Views(NSView shown) => shown.Subviews.SelectMany(Views).Prepend(shown);
            var pinch = app.Read(() => Views(app.Window.ContentView).SelectMany(shown => shown.GestureRecognizers).OfType<NSMagnificationGestureRecognizer>().Single());
            var touches = app.Read(() => pinch.View.GestureRecognizers.Single(candidate => candidate.GetType().Name == "TouchRecognizer"));
            app.OnMainThread(() =>
            {
                pinch.LocationInWindow = new CoreGraphics.CGPoint(pointer.X, pointer.Y);
                pinch.Magnification = 0.05f;
                pinch.State = NSGestureRecognizerState.Began;
                pinch.State = NSGestureRecognizerState.Changed;
                pinch.State = NSGestureRecognizerState.Changed;
                pinch.State = NSGestureRecognizerState.Ended;
            });
            Assert.True(app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX) > fitted.ScaleX * 1.05, "zoomed by the pinch");
            app.WaitUntil(() => touches.Enabled, "the score's touches after the pinch");
        }

        [Fact]
        public void AClickWithTheTextToolShowsTheEntryAndReturnStoresTheTypedText()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var part = app.Read(() => page.ResourceId);

            app.OnMainThread(() => page.Click("Annotate"));
            app.OnMainThread(() => page.Click("Text"));
            app.OnMainThread(() => page.Drag(1, new Point(600, 500), new Point(600, 500)));
            var entry = app.Read(() => page.Find<Wellevia.ClientApp.ScoreViewer.Views.TextEntry>().Single(shown => shown.IsVisible));
            app.OnMainThread(() => { entry.Text = "dolce"; entry.SendCompleted(); });

            var text = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Single(element => element.DrawElementType == Wellevia.ClientApp.ScoreViewer.Models.DrawElementType.Text));
            // The text starts where the click was, on its line.
            var matrix = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix);
            var scale = Device.Info.ScalingFactor;
            var start = app.Read(() => matrix.MapPoint(text.Bounds.Left, text.Bounds.Bottom));
            Assert.InRange(start.X / scale, 595, 620);
            Assert.InRange(start.Y / scale, 480, 510);
            var store = app.Read(() => MvvmCross.Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IInstrumentPageAnnotationDataStore>());
            app.WaitUntil(() => store.FindBy(part, 1).Result?.DrawElements?.Any(stored => stored.Id == text.Id) == true, "the stored text");
            // Drawn on the page, the text keeps its letters' outlines, one or more contours a letter.
            app.WaitUntil(() => text.IsSimplified, "the text drawn");
            Assert.True(app.Read(() => Contours(text.SkPath)) >= 5, "the letters' outlines");

            // Opened again, the text comes back as a text.
            app.OnMainThread(() => MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var again = app.WaitFor(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).FirstOrDefault(element => element.Id == text.Id), "the text again");
            Assert.NotSame(text, again);
            Assert.Equal(Wellevia.ClientApp.ScoreViewer.Models.DrawElementType.Text, app.Read(() => again.DrawElementType));
            Assert.Equal("dolce", app.Read(() => again.Text));
        }

        [Fact]
        public void TheHighlighterChosenLastStillHighlightsWhenTheScoreIsOpenedAgain()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            app.OnMainThread(() => page.Click("Annotate"));
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Click("Highlighter"));

            // Opened again, the highlighter is the tool, and its stroke multiplies half-transparent over the notes.
            app.OnMainThread(() => MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(new NavLink("ed000002-0000-0000-0000-000000052500", Wellevia.Shared.LinkType.Edition)));
            page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            app.OnMainThread(() => page.Click("Annotate"));
            var palette = app.Read(() => page.ViewModel().AnnotationViewModel);
            app.WaitUntil(() => palette.HighlighterIconSelected, "the highlighter chosen");
            var earlier = app.Read(() => palette.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Point(600 + 20 * i, 300)).ToArray()));
            var paint = app.Read(() => palette.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single().SkPaint);
            Assert.Equal(SkiaSharp.SKBlendMode.Multiply, paint.BlendMode);
            Assert.True(paint.Color.Alpha < 255, "half-transparent");
            // The pen again, for the sessions after this one.
            app.OnMainThread(() => page.Click("Pen"));
        }

        static int Contours(SkiaSharp.SKPath path)
        {
            using var iterator = path.CreateRawIterator();
            var (points, count) = (new SkiaSharp.SKPoint[4], 0);
            for (var verb = iterator.Next(points); verb != SkiaSharp.SKPathVerb.Done; verb = iterator.Next(points))
                count += verb == SkiaSharp.SKPathVerb.Move ? 1 : 0;
            return count;
        }

        [Fact]
        public void AfterAnnotateTheLassoSelectsMovesScalesAndDeletesAndUndoTakesEachBack()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            Point[] Line(double fromX, double y, double toX) => Enumerable.Range(0, 7).Select(i => new Point(fromX + (toX - fromX) * i / 6, y)).ToArray();
            app.OnMainThread(() => page.Click("Annotate"));
            app.OnMainThread(() => page.Click("Pen"));
            // The page may hold the user's strokes of earlier sessions, pulled at the sign-in.
            var earlier = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Drag(1, Line(600, 200, 720)));
            var stroke = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single());
            var before = app.Read(() => stroke.Bounds);

            // The lasso around the stroke selects it; a drag of 100 points moves it.
            app.OnMainThread(() => page.Click("Lasso"));
            app.OnMainThread(() => page.Drag(2, Line(570, 170, 750).Concat(Line(750, 230, 570)).Append(new Point(570, 170)).ToArray()));
            Assert.True(app.Read(() => stroke.IsInLasso));
            app.OnMainThread(() => page.Drag(3, Line(660, 200, 760)));
            var scale = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX);
            var moved = app.Read(() => stroke.Bounds);
            Assert.InRange(moved.MidX - before.MidX, 100 / scale - 1, 100 / scale + 1);
            Assert.InRange(moved.MidY - before.MidY, -1, 1);

            // A magnification over the selection scales it, not the score.
            var effect = app.Read(() => page.KdaView().Effects.OfType<TouchEffect>().Single());
            app.OnMainThread(() => effect.OnScaleGesture(new Point(700, 200), page.KdaView().Bounds, 4f));
            Assert.Equal(scale, app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX));
            Assert.InRange(app.Read(() => stroke.Bounds.Width) / moved.Width, 1.15, 1.25);

            // "Delete selection" deletes it; Undo brings it back, then takes back the scale and the move.
            bool Shown() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Contains(stroke);
            app.OnMainThread(() => page.Click("Delete selection"));
            Assert.False(app.Read(Shown));
            app.OnMainThread(() => page.Click("Undo"));
            Assert.True(app.Read(Shown));
            app.OnMainThread(() => page.Click("Undo"));
            Assert.InRange(app.Read(() => stroke.Bounds.Width) - moved.Width, -1, 1);
            app.OnMainThread(() => page.Click("Undo"));
            Assert.InRange(app.Read(() => stroke.Bounds.MidX) - before.MidX, -1, 1);
            app.OnMainThread(() => page.Click("Redo"));
            Assert.InRange(app.Read(() => stroke.Bounds.MidX) - moved.MidX, -1, 1);
        }

        [Fact]
        public void TheEraserDraggedAcrossAStrokeErasesIt()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            app.OnMainThread(() => page.Click("Annotate"));
            app.OnMainThread(() => page.Click("Pen"));
            var earlier = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Point(600 + 20 * i, 400)).ToArray()));
            var stroke = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single());

            // A drag from above the stroke to below it, across its middle.
            app.OnMainThread(() => page.Click("Eraser"));
            app.OnMainThread(() => page.Drag(2, Enumerable.Range(0, 9).Select(i => new Point(660, 320 + 20 * i)).ToArray()));
            Assert.DoesNotContain(stroke, app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList()));
        }

        [Fact]
        public void TwoPagesFromThePageLayoutMenuDrawsBothPagesSideBySide()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            app.OnMainThread(() => page.Click("Page layout"));
            var twoPages = app.Read(() => page.Find<Button>().Single(button => button.Text == "2 pages"));
            Assert.True(app.Read(() => ((VisualElement)twoPages.Parent).IsVisible), "the page layout menu");
            app.OnMainThread(() => twoPages.Command.Execute(null));
            // The score's paths reach past the middle of where the second page stands beside the first.
            app.WaitUntil(() => DrawnRight(page) > page.KdaView().ViewState.KdaRenderMatrix.MapPoint(page.KdaView().CurrentPage.PageModel.Width * 1.5f + 16, 0).X, "the second page beside the first");
        }
    }
}
