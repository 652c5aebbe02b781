namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System.Collections.Generic;
  using Models;
  using SkiaSharp;
  using Utils;

  /// <summary>
  /// Renders a visual indicator when an element will be detected and selected for editing
  /// </summary>
  public class LassoRenderer : IRenderer<IEnumerable<DrawElement>>
  {
    private readonly IToolManager _toolManager;
    private readonly ILassoPenProcessor _lassoPenProcessor;

    /// <summary>
    /// Records whether the lasso tooltip has already been shown.
    /// </summary>
    private bool _lassoTooltipDisplayed;

    /// <summary>
    /// Initializes a new instance of type <see cref="LassoRenderer"/>.
    /// </summary>
    public LassoRenderer(IToolManager toolManager, ILassoPenProcessor lassoPenProcessor)
    {
      _toolManager = toolManager;
      _lassoPenProcessor = lassoPenProcessor;
    }

    /// <summary>
    /// Renders a visual indicator when an element will be detected and selected for editing
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="currentLayerElements">The current layer elements.</param>
    public void Render(SKCanvas canvas, IEnumerable<DrawElement> currentLayerElements, SkiaRenderingOptions renderingOptions)
    {
    }
  }
}
