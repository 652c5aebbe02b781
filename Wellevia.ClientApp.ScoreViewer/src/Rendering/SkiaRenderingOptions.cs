namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// Where the score content sits on the canvas: its offset and its scale.
  /// </summary>
  public class SkiaRenderingOptions
  {
    public float CanvasOffsetLeft { get; set; }

    public float CanvasOffsetTop { get; set; }

    public float CanvasScaleFactor { get; set; } = 1f;
  }
}
