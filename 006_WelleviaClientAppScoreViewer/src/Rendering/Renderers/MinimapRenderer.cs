namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System.Collections.Generic;
  using System.Threading.Tasks.Dataflow;
  using Controls;
  using Infrastructure;
  using Models;
  using SkiaSharp;

  /// <inheritdoc  />
  public class MinimapRenderer : IRenderer<IReadOnlyList<PageModelState>>
  {
    /// <inheritdoc />
    public void Render(SKCanvas canvas, IReadOnlyList<PageModelState> pages, SkiaRenderingOptions renderingOptions)
    {
    }
  }
}
