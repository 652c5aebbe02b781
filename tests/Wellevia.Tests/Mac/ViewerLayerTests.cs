using System;
using System.Linq;
using System.Threading;
using MvvmCross;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The viewer's annotation layers in the running app: the layers panel's own controls, opened by the viewer's Layers buttons.
    /// </summary>
    public class ViewerLayerTests
    {
        [Fact]
        public void AStrokeAfterAddingALayerIsDrawnOnItAndTheLayersRowHidesShowsSharesRenamesAndDeletesIt()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            AnnotationLayers layers = null;
            ListView list = null;
            Button topBarLayers = null, paletteLayers = null, add = null, close = null;
            void Press(Button button) => app.OnMainThread(() => ((IButtonController)button).SendClicked());
            // The layers panel, opened by the top bar's Layers button or (after Annotate) the palette's: it shows, and a click at its "+" reaches that button.
            void Find() => app.OnMainThread(() =>
            {
                layers = page.Find<AnnotationLayers>().Single();
                (list, add, close) = (layers.Find<ListView>().Single(), layers.Find<Button>().Single(button => button.Text == "+"), layers.Find<Button>().Single(button => button.Text == "Close"));
                topBarLayers = ((Grid)page.Content).Children.OfType<Button>().Single(button => button.Text == "Layers");
                paletteLayers = page.Find<PaletteView>().Single().Find<Button>().Single(button => button.Text == "Layers");
            });
            Find();
            void Open(Button button)
            {
                Press(button);
                Assert.True(app.Read(() => layers.IsVisible), "the layers panel");
                ScoreViewerControlsTests.AssertAClickReaches(app, add);
            }
            Open(topBarLayers);
            Press(add);
            // The dialog is made ready for a new layer on the thread pool.
            ServerLog.WaitUntilQuiet();
            var dialog = app.Read(() => page.Find<AddAnnotationLayer>().Single());
            // The add button names itself, and is available only once the layer has a name.
            var create = app.Read(() => dialog.Find<Button>().Single(button => button.Text == "Create new layer"));
            Assert.False(app.Read(() => create.IsEnabled));
            app.OnMainThread(() => dialog.Find<Entry>().Single().Text = "Bowings");
            Assert.True(app.Read(() => create.IsEnabled));
            app.OnMainThread(() => ((IButtonController)create).SendClicked());
            var manager = app.Read(() => Mvx.IoCProvider.Resolve<IBookmarkManager>());
            var bowings = app.WaitFor(() => manager.Layers.FirstOrDefault(layer => layer.Name == "Bowings"), "the added layer");
            Assert.False(app.Read(() => layers.IsVisible), "the panel closed with the dialog");

            // Tapping the new layer's row makes it the one drawn on.
            app.OnMainThread(() => page.Click("Annotate"));
            Open(paletteLayers);
            app.OnMainThread(() => list.NotifyRowTapped(Row(layers, bowings.Id), null));
            Press(close);
            app.OnMainThread(() => page.Click("Pen"));
            var before = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Point(600 + 20 * i, 400)).ToArray()));
            var stroke = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(before).Single());
            Assert.Equal(bowings.Id, stroke.LayerId);
            var drawn = app.Read(() => StrokePixels(page));
            Assert.True(drawn > 0, "the stroke is drawn");
            // The other layer, hidden as Bowings was chosen, is shown again from its row, and Bowings is hidden.
            var other = app.Read(() => manager.Layers.First(layer => layer.Id != bowings.Id).Id);
            Open(topBarLayers);
            app.OnMainThread(() => RowAction(list, layers, other, "Show/Hide"));
            app.OnMainThread(() => RowAction(list, layers, bowings.Id, "Show/Hide"));
            Press(close);

            // Left with the window's Back and opened again, the part draws on that layer, shown (and stored so) and marked active in the panel.
            app.OnMainThread(() => app.Window.SegmentControlBackForward.SelectedSegment = 0);
            app.Click(app.Window.SegmentControlBackForward);
            page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            Find();
            Open(topBarLayers);
            Assert.Equal(new[] { bowings.Id }, app.Read(() => layers.ViewModel.ListOfAnnotationLayers.Where(layer => layer.DisplayActiveTickIcon).Select(layer => layer.LayerId).ToArray()));
            Assert.True(app.Read(() => layers.ViewModel.ListOfAnnotationLayers.Single(layer => layer.LayerId == other).IsVisible), "the other layer still shown");
            Assert.True(app.Read(() => layers.ViewModel.ListOfAnnotationLayers.Single(layer => layer.LayerId == bowings.Id).IsVisible && manager.Layers.Single(layer => layer.Id == bowings.Id).IsVisible), "the current layer shown");
            Press(close);
            Assert.Equal(drawn, app.Read(() => StrokePixels(page)));
            before = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Point(600 + 20 * i, 450)).ToArray()));
            Assert.Equal(bowings.Id, app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(before).Single()).LayerId);
            Assert.True(app.Read(() => StrokePixels(page, 450)) > 0, "the stroke after the reopen is drawn");

            // The row's show/hide action hides the layer, and shows it again.
            Open(topBarLayers);
            app.OnMainThread(() => RowAction(list, layers, bowings.Id, "Show/Hide"));
            Assert.True(app.Read(() => StrokePixels(page)) < drawn, "the hidden layer's stroke is not drawn");
            app.OnMainThread(() => RowAction(list, layers, bowings.Id, "Show/Hide"));
            Assert.Equal(drawn, app.Read(() => StrokePixels(page)));

            // Share: confirmed, the layer's annotation share reaches the server.
            var shares = ServerLog.Count(@"POST \S+/v3/share/save ");
            app.OnMainThread(() => RowAction(list, layers, bowings.Id, "Share"));
            app.WaitUntil(() => ServerLog.Count(@"POST \S+/v3/share/save ") > shares, "the layer's share");

            // Edit: the name, typed into the layer dialog.
            app.OnMainThread(() => RowAction(list, layers, bowings.Id, "Edit"));
            dialog = app.Read(() => page.Find<AddAnnotationLayer>().Single());
            app.OnMainThread(() => dialog.Find<Entry>().Single().Text = "Fingerings");
            app.OnMainThread(() => ((IButtonController)dialog.Find<Button>().First()).SendClicked());
            Assert.Equal("Fingerings", app.Read(() => manager.Layers.Single(layer => layer.Id == bowings.Id).Name));

            // Delete: the layer goes; once the panel is closed, the next stroke goes to another layer, shown.
            Open(paletteLayers);
            app.OnMainThread(() => RowAction(list, layers, bowings.Id, "Delete"));
            app.WaitUntil(() => manager.Layers.All(layer => layer.Id != bowings.Id) && page.ViewModel().AnnotationViewModel.Layers.All(layer => layer.Id != bowings.Id), "the layer deleted");
            Press(close);
            var shown = app.Read(() => StrokePixels(page));
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Point(600 + 20 * i, 400)).ToArray()));
            Assert.True(app.Read(() => StrokePixels(page)) > shown, "the stroke after the delete is drawn");
            stroke = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(before).Single());
            Assert.True(app.Read(() => manager.Layers.Single(layer => layer.Id == stroke.LayerId).IsVisible));
        }

        private static int Row(AnnotationLayers layers, string id) =>
            layers.ViewModel.ListOfAnnotationLayers.ToList().FindIndex(layer => layer.LayerId == id);

        private static void RowAction(ListView list, AnnotationLayers layers, string id, string action)
        {
            var row = Row(layers, id);
            var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[row];
            ((IMenuItemController)cell.ContextActions.Single(item => item.Text == action)).Activate();
        }

        /// <summary>The pixels of the pen's blue-grey along a stroke's line at y.</summary>
        private static int StrokePixels(ScorePage page, int y = 400)
        {
            var pixels = page.Paint();
            var scale = Device.Info.ScalingFactor;
            return Enumerable.Range((int)(600 * scale), (int)(120 * scale)).Count(x =>
            {
                var pixel = pixels.GetPixel(x, (int)(y * scale));
                return pixel.Red < 200 && pixel.Blue > pixel.Red;
            });
        }
    }
}
