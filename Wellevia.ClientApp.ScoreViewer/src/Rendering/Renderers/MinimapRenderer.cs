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
    private IScorePageData _scorePageData;

    /// <summary>
    /// Where the minimap sits on the surface, as the last Update set it.
    /// </summary>
    public float Left { get; private set; }
    public float Top { get; private set; }
    public float Width { get; private set; }
    public float Height { get; private set; }

    /// <summary>
    /// The score whose pages the minimap shows.
    /// </summary>
    public void Init(IScorePageData scorePageData)
    {
      _scorePageData = scorePageData;
    }

    /// <summary>
    /// Places the minimap in the rectangle.
    /// </summary>
    public void Update(SKRect rect, SKMatrix transformation)
    {
      (Left, Top, Width, Height) = (rect.Left, rect.Top, rect.Width, rect.Height);
    }

    /// <inheritdoc />
    public void Render(SKCanvas canvas, IReadOnlyList<PageModelState> pages, SkiaRenderingOptions renderingOptions)
    {
    }
  }
}
