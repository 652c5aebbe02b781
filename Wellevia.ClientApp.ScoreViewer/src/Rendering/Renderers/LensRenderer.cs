namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System;
  using Infrastructure;
  using SkiaSharp;

  /// <summary>
  /// Renders lenses
  /// </summary>
  public class LensRenderer
  {
    /// <summary>
    /// The lens shows the score at twice its size inside a lens 165 units wide, placed 128 units
    /// from the left edge; the pixel sizes come from these values.
    /// </summary>
    private const float MagnifyingScale = 2f;
    private const int MagnifyingLensSize = 165;
    private const int LeftEdgeOffset = 128;
    private readonly float _lensSizeInPx;
    private readonly float _leftEdgeOffsetInPx;

    private readonly IScreenInfo _screenInfo;
    private readonly SKPaint _whiteFillPaint, _whiteBorderPaint, _grayBorderPaint;

    /// <summary>
    /// Where the lens is shown, if it is, and the matrix it magnifies with.
    /// </summary>
    private SKPoint? _position;
    private SKMatrix _transformation;

    /// <summary>
    /// Initializes a new instance of type <see cref="LensRenderer"/>.
    /// </summary>
    /// <param name="screenInfo">The screen information.</param>
    /// <param name="scoreRenderer">The score renderer.</param>
    public LensRenderer(IScreenInfo screenInfo, Action<SKCanvas, SKRect, SKMatrix, bool> scoreRenderer)
    {
    }

    public void Show(SKPoint position)
    {
      _position = position;
    }

    public void Hide()
    {
      _position = null;
    }

    public void Update(SKBitmap snapshot, SKMatrix transformation)
    {
      _transformation = transformation;
    }

    /// <summary>
    /// Renders the lens where it is shown; nothing while it is hidden.
    /// </summary>
    public void Render(SKCanvas canvas)
    {
      if (_position.HasValue)
      {
        Render(canvas, _position.Value, SkiaUtils.ToRenderingOptions(_transformation));
      }
    }

    /// <summary>
    /// Renders the specified frame.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="touchLocation">where the press is occurring.</param>
    public void Render(SKCanvas canvas, SKPoint touchLocation, SkiaRenderingOptions renderingOptions)
    {
    }

    private void RenderMagnifiedScorInLens(
    SKCanvas canvas,
    SKPoint touchLocation,
    SKRect lensPosition,
    SKMatrix transformation
    )
    {
    }
  }
}
