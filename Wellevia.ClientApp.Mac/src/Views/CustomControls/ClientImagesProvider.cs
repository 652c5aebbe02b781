using SkiaSharp;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// The images of the check boxes, drawn with Skia: the box of the autoplay switch, empty or
    /// filled, and the tick mark drawn over a checked box.
    /// </summary>
    public static class ClientImagesProvider
    {
        private const int Size = 24;

        /// <summary>
        /// The tick, in a box of the images' size.
        /// </summary>
        public static SKPath GetCheckBoxMarkView()
        {
            var mark = new SKPath();
            mark.MoveTo(Size * 0.25f, Size * 0.5f);
            mark.LineTo(Size * 0.42f, Size * 0.68f);
            mark.LineTo(Size * 0.75f, Size * 0.3f);
            return mark;
        }

        public static SKImage GetAutoPlayCheckedImage() => Box(fill: true);

        public static SKImage GetAutoPlayUncheckedImage() => Box(fill: false);

        /// <summary>
        /// A rounded grey box, filled or outlined.
        /// </summary>
        private static SKImage Box(bool fill)
        {
            using (var surface = SKSurface.Create(new SKImageInfo(Size, Size)))
            using (var paint = new SKPaint { Color = new SKColor(0x81, 0x91, 0x9C), IsAntialias = true, Style = fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke, StrokeWidth = 2 })
            {
                surface.Canvas.Clear(SKColors.Transparent);
                surface.Canvas.DrawRoundRect(new SKRect(2, 2, Size - 2, Size - 2), 4, 4, paint);
                return surface.Snapshot();
            }
        }
    }
}
