namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System;
  using Infrastructure;
  using SkiaSharp;
  using SkiaSharp.Views.Forms;
  using Models;
  using MvvmCross.Logging;
  using Utils;

  /// <summary>
  /// This class is responsible for rendering the visual hints based on the current <see cref="Hint"/>> and
  /// its <see cref="HintBounds"/>.
  /// </summary>
  /// <inheritdoc cref="Rendering.Renderers.IRenderer{System.Single}" />
  public class HintRenderer : IRenderer<float>
  {
    private const float ArrowStartPosition = 0.05f;
    private const float ArrowEndPosition = 0.95f;
    private const int ArrowInitialScale = 3;

    private readonly IScreenInfo _screenInfo;
    private readonly IMvxLog _log;
    private readonly SKColor _hintRedHexColor, _hintGreenHexColor;

    private SKBitmap _backArrowBitmap;
    private SKBitmap _forwardArrowBitmap;

    /// <summary>
    /// Initializes a new instance of type <see cref="HintRenderer"/>.
    /// </summary>
    public HintRenderer()
    {
      _hintRedHexColor = SKColor.Parse("DA4F49");
      _hintGreenHexColor = SKColor.Parse("39B54A");
    }

    /// <summary>
    /// Renders the hint based on the current screen <see cref="Hint"/> or <see cref="HintBounds"/>.
    /// </summary>
    /// <param name="canvas">The canvas to draw the hints into.</param>
    /// <param name="opacity">The current animation state.</param>
    public void Render(SKCanvas canvas, float opacity, SkiaRenderingOptions renderingOptions)
    {
      // Converts the clip size into unscaled coordinates. Example: width 1000, offset 100 and
      // scale 2 give 450.
      var xAxisMax = (canvas.LocalClipBounds.Width - renderingOptions.CanvasOffsetLeft) / renderingOptions.CanvasScaleFactor;
      var yAxisMax = (canvas.LocalClipBounds.Height - renderingOptions.CanvasOffsetTop) / renderingOptions.CanvasScaleFactor;
      DrawArrows(canvas, opacity, xAxisMax, yAxisMax);
    }

    private void DrawArrows(SKCanvas canvas, float opacity, float xMax, float yMax)
    {
      // The back arrow is centred 5% in from the left edge and the forward arrow the same distance
      // in from the right edge.
      var d = xMax * ArrowStartPosition;
      var y = yMax / 2;

      if (_backArrowBitmap != null)
      {
        var backArrowPoint = new SKPoint(
          (float)(d - _backArrowBitmap.Width / 2d),
          (float)(y - _backArrowBitmap.Height / 2d)
        );

        // The bitmap itself is modified on every frame before it is drawn.
        _backArrowBitmap.RotateAndMirrorVertically(0, opacity);

        canvas.DrawBitmap(
          _backArrowBitmap,
          backArrowPoint
        );
      }

      if (_forwardArrowBitmap != null)
      {
        var forwarBrrowPoint = new SKPoint(
          (float)(xMax - d - _forwardArrowBitmap.Width / 2d),
          (float)(y - _forwardArrowBitmap.Height / 2d)
        );
        _forwardArrowBitmap.RotateAndMirrorVertically(0, opacity);

        canvas.DrawBitmap(_forwardArrowBitmap, forwarBrrowPoint);
      }
    }
  }
}
