namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System.Collections.Generic;
  using SkiaSharp;
  using Services;
  using Utils;

  /// <summary>
  /// Renders a path based on a current score or overall element information
  /// </summary>
  public class PathRenderer : IRenderer<IEnumerable<SKPath>>
  {
    private readonly IScoreContext _scoreContext;

    /// <summary>
    /// Initializes a new instance of type <see cref="PathRenderer"/>.
    /// </summary>
    public PathRenderer(IScoreContext scoreContext)
    {
      // The score context gives access to the current score and its element information used when
      // drawing paths.
      _scoreContext = scoreContext;
    }

    /// <summary>
    /// Renders a path based on a current score or overall element information.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="data">Represents a collection of <see cref="SKPath"/>.</param>
    public void Render(SKCanvas canvas, IEnumerable<SKPath> data, SkiaRenderingOptions renderingOptions)
    { }
  }
}
