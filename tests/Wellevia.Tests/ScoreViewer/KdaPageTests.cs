/*
 * Checks that the page reader and the page renderer agree. A page fetched through the preview API
 * is decoded for its size and paths, drawn by the renderer onto a white surface of that size, and
 * sampled where the decoded paths lie. A hand-built byte page then checks how points are
 * accumulated, what the progressive loader's flag does, and the two kinds of failure.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using KdaViewer.Models;
using SkiaSharp;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using Wellevia.Tests.Core;
using Xunit;

namespace Wellevia.Tests.ScoreViewer
{
    public class KdaPageTests
    {
        [Fact]
        public async Task AServedPageIsDrawnByTheRendererWhereItsPathsAre()
        {
            CoreTestServices.Setup();
            var content = await CoreTestServices.Invoker<IPreviewApi>().Invoke(api => api.PreviewPage("pt-beethoven-27-2-pf-p1", "pt-demo-moonlight", 1));
            var bytes = await content.ReadAsByteArrayAsync();

            using var reader = new KdaReader.Skia.KdaReader(new MemoryStream(bytes));
            var page = reader.MainModel;
            // The surface takes the decoded page's width and height, so the path bounds read from
            // the same page can be used directly as pixel coordinates in the checks below.
            using var surface = SKSurface.Create(new SKImageInfo(page.Width, page.Height));
            surface.Canvas.Clear(SKColors.White);

            // The renderer gets the raw bytes, not the reader's model, so the pixel checks compare
            // two separate decodings of the same page.
            new KdaRenderer().Render(surface.Canvas, new PageModelState(new PageModel { PageId = "pt-beethoven-27-2-pf-p1" }, bytes, true), new SkiaRenderingOptions());

            using var image = surface.Snapshot();
            using var pixels = SKBitmap.FromImage(image);
            // The first path wider than 100 is taken as a staff line, and its centre must be
            // inked. The corner pixel at (20, 20) must stay white, and at least one pixel must be
            // strongly red.
            var staffLine = page.PathList.Select(path => path.Bounds).First(bounds => bounds.Width > 100);
            Assert.NotEqual(SKColors.White, pixels.GetPixel((int)staffLine.MidX, (int)staffLine.MidY));
            Assert.Equal(SKColors.White, pixels.GetPixel(20, 20));
            Assert.Contains(pixels.Pixels, c => c.Red > 120 && c.Green < 80 && c.Blue < 80);
        }

        [Fact]
        public void TheReaderFollowsThePointsAndRejectsBrokenPages()
        {
            // A picture 100 x 50 with one path: move to (10, 20), line by (5, -5), cubic by three offsets; then a second, empty picture.
            byte[] Picture(byte curveType) => new byte[] { 1, 100, 0, 50, 0, 1, 0, 0, 0, 0x11, 0x22, 0x33, 3, 0, 0, 0,
                0, 10, 0, 20, 0, 1, 5, 0, 0xFB, 0xFF, curveType, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0 };
            // The second picture follows the first directly, so the reader must consume exactly
            // the first picture's bytes to find it.
            var page = Picture(2).Concat(new byte[] { 1, 10, 0, 10, 0, 0, 0, 0, 0 }).ToArray();

            using (var reader = new KdaReader.Skia.KdaReader(new MemoryStream(page)))
            {
                var pictures = reader.LoadProgressive(false).ToList();
                Assert.Equal(2, pictures.Count);
                Assert.Equal((100, 50), (pictures[0].Width, pictures[0].Height));
                // Points accumulate from the previous one: (10, 20) plus (5, -5) gives (15, 15),
                // and each cubic offset of (1, 1) adds one more step to (16, 16), (17, 17) and
                // (18, 18).
                Assert.Equal(new[] { new SKPoint(10, 20), new SKPoint(15, 15), new SKPoint(16, 16), new SKPoint(17, 17), new SKPoint(18, 18) }, pictures[0].PathList.Single().Points);
                Assert.Empty(pictures[1].PathList);
            }
            using (var reader = new KdaReader.Skia.KdaReader(new MemoryStream(page)))
                Assert.Single(reader.LoadProgressive(true));
            // ToList drains the sequence so any decoding error is raised inside Assert.Throws.
            // Picture(7) uses a curve type the reader rejects, and cutting the last three bytes
            // ends the stream mid-picture.
            Assert.Throws<InvalidDataException>(() => new KdaReader.Skia.KdaReader(new MemoryStream(Picture(7))).LoadProgressive(false).ToList());
            Assert.Throws<EndOfStreamException>(() => new KdaReader.Skia.KdaReader(new MemoryStream(page[..^3])).LoadProgressive(false).ToList());
        }
    }
}
