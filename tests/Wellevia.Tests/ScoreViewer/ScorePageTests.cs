using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.ScoreViewer
{
    public class ScorePageTests
    {
        [Fact]
        public void APenStrokeIsStoredAndDrawnAgainWhenTheScoreIsOpenedAgain() => ScorePageHarness.OnMainLoop(async () =>
        {
            var page = await ScorePageHarness.OpenPreview();
            page.Click("Pen");
            page.Drag(1, new Point(100, 60), new Point(140, 60), new Point(180, 62), new Point(220, 60));

            var store = Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
            var stored = await ScorePageHarness.Eventually(() => store.FindBy(ScorePageHarness.Preview, 1), p => p?.DrawElements?.Count == 1);
            Assert.Equal(1, stored?.DrawElements?.Count);

            page.ClearState();
            var reopened = await ScorePageHarness.OpenPreview(fresh: false);
            var pixels = reopened.Paint();
            var scale = (float)Device.Info.ScalingFactor;
            var stroke = pixels.GetPixel((int)(160 * scale), (int)(60 * scale));
            Assert.True(stroke.Red < 200 && stroke.Blue > stroke.Red, $"stroke pixel {stroke}");
        });
    }
}
