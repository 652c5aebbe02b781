namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// Limits of the score view's rendering.
  /// </summary>
  public static class Constants
  {
    /// <summary>
    /// The zoom at or below which the score is too small to draw.
    /// </summary>
    public const float ScoreRenderingDetail = 0.05f;
  }
}
