namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using SkiaSharp;
  using ViewModels;

  /// <summary>
  /// Responsible for rendering page boundaries (red rectangle).
  /// </summary>
  public class PageBoundsRenderer : IRenderer<(int, int)>
  {
    /// <summary>
    /// The paint used to stroke the page bounds rectangle.
    /// </summary>
    private readonly SKPaint _paint;

    /// <summary>
    /// Renders page content bounds
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    public void Render(SKCanvas canvas, (int, int) layout, SkiaRenderingOptions renderingOptions)
    {
    }
  }
}
