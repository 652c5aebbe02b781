using System.Linq;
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

            app.OnMainThread(() => page.Drag(1, new Point(width - 20, 300), new Point(width - 20, 300)));
            app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page");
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

            // It never gets smaller than the view fits the page.
            app.OnMainThread(() => { for (var i = 0; i < 10; i++) effect.OnScaleGesture(pointer, view.Bounds, -2f); });
            Assert.InRange(app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX), fitted.ScaleX * 0.999, fitted.ScaleX * 1.001);
        }
    }
}
