namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  /// <summary>
  /// MovingViewport is the mode used while the viewport is scrolling.
  /// </summary>
  public enum RenderingMode
  {
    Regular,    
    MovingViewport,
    /// <summary>
    /// Two pages side by side, the right one turned by halves.
    /// </summary>
    DualPageViewerMode
  }
}
