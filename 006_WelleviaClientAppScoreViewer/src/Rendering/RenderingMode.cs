namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// MovingViewport is the mode used while the viewport is scrolling.
  /// </summary>
  public enum RenderingMode
  {
    Regular,    
    MovingViewport
  }
}
