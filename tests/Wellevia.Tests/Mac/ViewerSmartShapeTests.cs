using System.Linq;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The smart pen in the running app: the markup service's suggestion for a stroke.
    /// </summary>
    public class ViewerSmartShapeTests
    {
        [Fact]
        public void TheShapeSuggestedForAPenStrokeIsShownAndTakenInItsPlace()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var part = app.Read(() => page.ResourceId);
            app.OnMainThread(() => page.Click("Pen"));
            // The page may hold the user's strokes of earlier sessions, pulled at the sign-in.
            var earlier = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            // A wavering stroke across the page.
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 9).Select(i => new Point(500 + 30 * i, 400 + (i % 2) * 6)).ToArray()));
            var stroke = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single());

            // The suggestion the server gives is shown over the score; taking it replaces the stroke.
            var suggestion = app.WaitFor(() => page.Find<Button>().FirstOrDefault(button => button.IsVisible && button.Text?.StartsWith("Shape") == true), "the shape suggestion");
            Assert.True(ServerLog.Count(@"POST \S+/predict ") > 0);
            app.OnMainThread(() => ((IButtonController)suggestion).SendClicked());
            var shape = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single());
            Assert.NotEqual(stroke.Id, shape.Id);
            Assert.True(app.Read(() => shape.SkPath.PointCount < stroke.SkPath.PointCount), "the shape's path replaces the drawn one");
            Assert.False(app.Read(() => suggestion.IsVisible));
            var store = app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>());
            app.WaitUntil(() => store.FindBy(part, 1).Result?.DrawElements?.Select(element => element.Id).Except(earlier.Select(element => element.Id)).SequenceEqual(new[] { shape.Id }) == true, "the shape stored in the stroke's place");

            // One Undo brings the stroke back in the shape's place.
            app.OnMainThread(() => page.Click("Undo"));
            Assert.Equal(new[] { stroke.Id }, app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Select(element => element.Id).ToArray()));
        }
    }
}
