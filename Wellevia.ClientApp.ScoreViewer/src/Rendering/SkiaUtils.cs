namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using System;
  using SkiaSharp;

  /// <summary>
  /// Rectangle, matrix and bitmap helpers of the score view's rendering.
  /// </summary>
  public static class SkiaUtils
  {
    /// <summary>
    /// A negative zoom turns a rectangle inside out; this puts its edges back in order.
    /// </summary>
    public static void NormalizeRectForNegativeZooms(ref SKRect rect)
    {
      rect = rect.Standardized;
    }

    /// <summary>
    /// A bitmap of the size in the platform's colour type, at least one pixel each way.
    /// </summary>
    public static SKBitmap CreateCompatibleBitmap(SKSize size)
    {
      return CreateCompatibleBitmap(size.Width, size.Height);
    }

    public static SKBitmap CreateCompatibleBitmap(float width, float height)
    {
      var (w, h) = (Math.Max(1, (int)Math.Ceiling(width)), Math.Max(1, (int)Math.Ceiling(height)));
      return new SKBitmap(new SKImageInfo(w, h, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
    }

    /// <summary>
    /// Maps a bitmap of width × height, drawn at the scale, onto the surface: back to the zoom it
    /// was drawn for, moved by the translation.
    /// </summary>
    public static SKMatrix CreateZoomMatrix(float scale, float translateX, float translateY, float width, float height)
    {
      var factor = width <= 0 || height <= 0 ? 1 : scale;
      return SKMatrix.CreateScaleTranslation(factor, factor, translateX, translateY);
    }

    /// <summary>
    /// The inner rectangle moved so that its centre is the outer one's.
    /// </summary>
    public static SKRect CenterRects(SKRect outer, SKRect inner)
    {
      return SKRect.Create(outer.MidX - inner.Width / 2, outer.MidY - inner.Height / 2, inner.Width, inner.Height);
    }

    /// <summary>
    /// Where content drawn with the matrix sits on the canvas.
    /// </summary>
    public static SkiaRenderingOptions ToRenderingOptions(SKMatrix matrix)
    {
      return new SkiaRenderingOptions { CanvasOffsetLeft = matrix.TransX, CanvasOffsetTop = matrix.TransY, CanvasScaleFactor = matrix.ScaleX };
    }
  }
}
