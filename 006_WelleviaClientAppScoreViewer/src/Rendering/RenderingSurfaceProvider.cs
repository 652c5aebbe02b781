namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using KdaViewer.Models;

  /// <summary>
  /// Provides access to various SKSurfaces used to render the score.
  /// </summary>
  public class RenderingSurfaceProvider
  {
  }
}
