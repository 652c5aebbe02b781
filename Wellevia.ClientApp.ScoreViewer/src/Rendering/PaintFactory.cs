namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using SkiaSharp;

  /// <summary>
  /// The paints the score view shares: clone one before changing it.
  /// </summary>
  public static class PaintFactory
  {
    /// <summary>
    /// Fills the place of a page whose content has not loaded.
    /// </summary>
    public static SKPaint EmptyPage { get; } = new SKPaint { Color = SKColor.Parse("#EEEEEE"), Style = SKPaintStyle.Fill };

    /// <summary>
    /// Draws the edge of a page.
    /// </summary>
    public static SKPaint PagePaint { get; } = new SKPaint { Color = SKColor.Parse("#D8D8D8"), Style = SKPaintStyle.Stroke, StrokeWidth = 1 };
  }
}
