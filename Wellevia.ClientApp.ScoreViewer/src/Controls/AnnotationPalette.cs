namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Position of the annotation palette: closed, or open at the upper edge of the score.
  /// </summary>
  public enum AnnotationPalette
  {
    Closed,
    Upper
  }
}
