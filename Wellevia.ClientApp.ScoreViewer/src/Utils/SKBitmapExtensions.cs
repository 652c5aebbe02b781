using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class SKBitmapExtensions
    {
        /// <summary>
        /// Redraws the bitmap in place: turned by the given degrees about its centre, mirrored
        /// top to bottom, at the given opacity (0 to 1).
        /// </summary>
        public static void RotateAndMirrorVertically(this SKBitmap bitmap, float degrees, float opacity)
        {
            using (var original = bitmap.Copy())
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { Color = SKColors.Black.WithAlpha((byte)(255 * System.Math.Max(0f, System.Math.Min(1f, opacity)))) })
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(bitmap.Width / 2f, bitmap.Height / 2f);
                canvas.RotateDegrees(degrees);
                canvas.Scale(1, -1);
                canvas.Translate(-bitmap.Width / 2f, -bitmap.Height / 2f);
                canvas.DrawBitmap(original, 0, 0, paint);
            }
        }
    }
}
