namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using Models;
  using SkiaSharp;
  using global::KdaViewer.Logic;
  using Core.Extensions;
  using Infrastructure;

  /// <summary>
  /// This class is responsible for renders an animated indicator that will notify to the user
  /// whether a half page turning is available or not. 
  /// </summary>
  /// <inheritdoc cref="Rendering.Renderers.IRenderer{Wellevia.ClientApp.ScoreViewer.Models.HalfPageTurnAnimatedAnchor}" />
  public class HalfPageTurnsRenderer : IRenderer<HalfPageTurnAnimatedAnchor>
  {
    /// <summary>
    /// Represents the animation times in milliseconds of <see cref="HalfPageTurnAnimatedAnchor"/> fadeIn phase, an
    /// also when it does not achieve its maximum opacity animation.
    /// </summary>
    public const int AnchorApperenceAnimationDuration = 1500;
    private const int ScrollMarkWidth = 22;
    private const int ScrollMarkHeight = 10;

    private readonly SKPath _leftPath, _rightPath;
    private readonly SKPaint _paint;

    /// <summary>
    /// Initializes a new instance of type <see cref="HalfPageTurnsRenderer"/>.
    /// </summary>
    /// <param name="screenInfo">Provides information about the current screen.</param>
    public HalfPageTurnsRenderer(IScreenInfo screenInfo)
    {
      var depth = (float)screenInfo.Scale;
      // Sizes scale with screen depth. Example: depth 2 gives a 44 by 20 chevron.
      var scrollMarkWidth = ScrollMarkWidth * depth;
      var scrollMarkHeight = ScrollMarkHeight * depth;

      _leftPath = new SKPath();
      // The chevron points left: it starts at its top right corner, goes to the left tip, then to
      // the bottom right.
      _leftPath.MoveTo(scrollMarkWidth, 0);
      _leftPath.RLineTo(-scrollMarkWidth, scrollMarkHeight);
      _leftPath.RLineTo(scrollMarkWidth, scrollMarkHeight);
      _leftPath.Close();

      _rightPath = new SKPath();
      // The right path is the mirror image of the left one, shifted by one width.
      _rightPath.MoveTo(scrollMarkWidth, 0);
      _rightPath.RLineTo(scrollMarkWidth, scrollMarkHeight);
      _rightPath.RLineTo(-scrollMarkWidth, scrollMarkHeight);
      _rightPath.Close();

      _paint = new SKPaint
      {
        Color = SKColor.Parse("#9B9B9B"),
        StrokeWidth = 4,
        StrokeJoin = SKStrokeJoin.Round,
        Style = SKPaintStyle.Stroke,
      };
    }

    /// <summary>
    /// Renders the half page turn indicator based on the <see cref="HalfPageTurnAnimatedAnchor"/> (opacity and side to show)
    /// </summary>
    /// <param name="canvas">The canvas to draw the indicator into.</param>
    /// <param name="data">The data containing the state of the animation in <see cref="HalfPageTurnAnimatedAnchor.Opacity"/>.</param>
    public void Render(SKCanvas canvas, HalfPageTurnAnimatedAnchor data, SkiaRenderingOptions renderingOptions)
    {
      // Only the opacity changes between frames; it comes from the animation data, on its 0–100
      // scale.
      _paint.Color = SKColor.Parse("#9B9B9B").WithAlpha((byte)(255 * data.Opacity / HalfPageTurnAnimatedAnchor.FullOpacityValue));

      // Any side other than Forward draws the left mark.
      if (data.Side == ScorePageTurnManager.ArrowButton.Forward)
      {
        canvas.DrawPath(_rightPath, _paint);
      }
      else
      {
        canvas.DrawPath(_leftPath, _paint);
      }
    }
  }
}
