/*
 * Satisfies the renderer contract for a single selected draw element. Its Render leaves both the
 * canvas and the element unchanged.
 */
namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using Models;
  using SkiaSharp;

  /// <inheritdoc cref="Wellevia.ClientApp.ScoreViewer.Rendering.Renderers.IRenderer{Wellevia.ClientApp.ScoreViewer.Models.DrawElement}" />
  public class SelectionRenderer : IRenderer<DrawElement>
  {
    public void Render(SKCanvas canvas, DrawElement data, SkiaRenderingOptions renderingOptions)
    { }
  }
}
