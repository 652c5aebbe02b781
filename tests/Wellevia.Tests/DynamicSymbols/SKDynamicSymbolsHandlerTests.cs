/*
 * Draws SKDynamicSymbolsHandler output onto a 100×100 SkiaSharp surface and checks single pixels.
 * The white box is dragged from (60,10) to (20,50). Its path bounds come out as the rectangle
 * 20,10,60,50 whatever the drag direction. The staff drag yields five draw elements. Each element
 * carries its own colour, stroke width and style, and the loop turns these into an SKPaint.
 */
using System.Linq;
using SkiaSharp;
using Wellevia.DynamicSymbols;
using Wellevia.DynamicSymbols.SkiaSharp.Extensions;
using Wellevia.DynamicSymbols.Models;
using Xunit;

namespace Wellevia.Tests.DynamicSymbols
{
    public class SKDynamicSymbolsHandlerTests
    {
        [Fact]
        public void WhiteBoxAndStaffDrawOntoASurface()
        {
            var handler = new SKDynamicSymbolsHandler(new Settings.Builder().Build())
            {
                StrokeWidth = 2,
                Color = SKColors.Red
            };
            using var surface = SKSurface.Create(new SKImageInfo(100, 100));
            surface.Canvas.Clear(SKColors.Black);

            handler.Start(DynamicSymbolType.WhiteBox, new SKPoint(60, 10));
            handler.Update(new SKPoint(20, 50));
            var box = handler.GetDrawElements().Single();
            Assert.Equal(new SKRect(20, 10, 60, 50), box.Path.Bounds);

            handler.Start(DynamicSymbolType.Staff, new SKPoint(10, 60));
            handler.Update(new SKPoint(90, 90));
            var staff = handler.GetDrawElements().ToList();
            Assert.Equal(5, staff.Count);

            // The box is drawn after the staff elements, but their areas, y 10–50 and y 60–90, do
            // not overlap.
            foreach (var element in staff.Append(box))
            {
                using var paint = new SKPaint { Color = element.Color, StrokeWidth = element.StrokeWidth, Style = element.Style };
                surface.Canvas.DrawPath(element.Path, paint);
            }

            using var image = surface.Snapshot();
            using var pixels = image.PeekPixels();
            // (40,30) is inside the box and comes out white even though the handler's colour is
            // red. (50,67) hits a red staff line, and (50,71) is black background between lines.
            Assert.Equal(SKColors.White, pixels.GetPixelColor(40, 30));
            Assert.Equal(SKColors.Red, pixels.GetPixelColor(50, 67));
            Assert.Equal(SKColors.Black, pixels.GetPixelColor(50, 71));
        }
    }
}
