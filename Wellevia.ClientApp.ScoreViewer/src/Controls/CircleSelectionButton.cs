/*
 * Skia-drawn round selection marker: an outer disc with a stroked rim and a smaller inner disc,
 * both centred in the view. Every bindable property's change handler invalidates the surface, so
 * SKCanvasView calls OnPaintSurface again. That method rereads each property, recolours the two
 * paints built once in the constructor, derives both radii from the view's pixel size and draws
 * whichever circles are switched on.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  public class CircleSelectionButton : SKCanvasView
  {
    public static readonly BindableProperty InternalRadiusProperty = BindableProperty.Create(nameof(InternalRadius), typeof(double), typeof(CircleSelectionButton), 6.0, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleSelectionButton), Color.White, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());
    public static readonly BindableProperty FillColorProperty = BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(CircleSelectionButton), Color.ForestGreen, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());
    public static readonly BindableProperty InternalCircleVisibleProperty = BindableProperty.Create(nameof(InternalCircleVisible), typeof(bool), typeof(CircleSelectionButton), true, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());
    public static readonly BindableProperty ExternalCircleVisibleProperty = BindableProperty.Create(nameof(ExternalCircleVisible), typeof(bool), typeof(CircleSelectionButton), true, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());
    public static readonly BindableProperty BorderOpacityProperty = BindableProperty.Create(nameof(BorderOpacity), typeof(double), typeof(CircleSelectionButton), 0.5, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());
    /// <summary>
    /// OnPaintSurface unboxes this value with a float cast, and unboxing needs the exact boxed
    /// type, so the value must stay a float. InternalRadius and BorderOpacity must likewise stay
    /// double.
    /// </summary>
    public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(CircleSelectionButton), 0f, propertyChanged: (bindableObject, oldValue, newValue) => ((CircleSelectionButton)bindableObject).InvalidateSurface());

    /// <summary>
    /// MinSize is the floor for the inner radius. MaxSize is subtracted twice: once as a margin
    /// between the outer disc and the view edge, and once as the gap between the outer and inner
    /// radius.
    /// </summary>
    private const double MinSize = 3.0;
    private const double MaxSize = 15.0;
    private readonly SKPaint _borderPaint;
    private readonly SKPaint _circlePaint;
    private readonly float _screenScale;

    public double InternalRadius
    {
      set => SetValue(InternalRadiusProperty, value);
    }

    public float StrokeWidth
    {
      set => SetValue(StrokeWidthProperty, value);
    }
    
    public Color FillColor
    {
      set => SetValue(FillColorProperty, value);
    }

    public Color BorderColor
    {
      set => SetValue(BorderColorProperty, value);
    }

    public double BorderOpacity
    {
      set => SetValue(BorderOpacityProperty, value);
    }

    public bool InternalCircleVisible
    {
      set => SetValue(InternalCircleVisibleProperty, value);
    }

    public bool ExternalCircleVisible
    {
      set => SetValue(ExternalCircleVisibleProperty, value);
    }

    /// <summary>
    /// Device.Info must be set by the platform (Forms.Init) before this control is constructed.
    /// </summary>
    public CircleSelectionButton()
    {
      var deviceInfo = Device.Info;
      _screenScale = (float) deviceInfo.ScalingFactor;

      // Both paints are created once and reused for every paint. OnPaintSurface overwrites their
      // colours before each draw, so the colours set here last only until the first paint.
      _circlePaint = new SKPaint
      {
        Style = SKPaintStyle.Fill,
        Color = ((Color) GetValue(FillColorProperty)).ToSKColor(),
        IsAntialias = true
      };

      _borderPaint = new SKPaint()
      {
        Style = SKPaintStyle.Stroke,
        Color = ((Color) GetValue(BorderColorProperty)).ToSKColor().WithAlpha((byte) (double) GetValue(BorderOpacityProperty)),
        IsAntialias = true
      };
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
      _circlePaint.Color = ((Color) GetValue(FillColorProperty)).ToSKColor();
      // Opacity is scaled from the range 0 to 1 up to a byte alpha: 0.5 gives 127.5, which is
      // truncated to 127.
      _borderPaint.Color = ((Color) GetValue(BorderColorProperty)).ToSKColor().WithAlpha((byte) ((double) GetValue(BorderOpacityProperty) * 255));

      var canvas = e.Surface.Canvas;
      // The circles are centred in the view and bounded by half its shorter side, so they stay
      // inside a non-square view; a 100 by 60 view gives 30.
      var lineY = e.Info.Height / 2.0f;
      var lineX = e.Info.Width / 2.0f;

      // Calculate maximum radius
      var maxRadius = Math.Min(lineX, lineY) - (float) GetValue(StrokeWidthProperty) - MaxSize;
      var currentRadius = (float) Math.Min(maxRadius, (double) GetValue(InternalRadiusProperty));
      // The inner radius sits MaxSize plus StrokeWidth inside the outer one but never drops below
      // MinSize plus StrokeWidth. With an outer radius of 6 and stroke 0, 6 − 15 = −9 gives way to
      // 3; with an outer radius of 40 it is 25. StrokeWidth reaches the drawing only through these
      // radii, and _borderPaint keeps its own stroke width.
      var middleRadius = (float) Math.Max(MinSize + (float) GetValue(StrokeWidthProperty), currentRadius - MaxSize - (float) GetValue(StrokeWidthProperty));

      var canvasRectangle = new SKRect(
        0,
        0,
        e.Info.Width,
        e.Info.Height
      );

      canvas.Clear();
      canvas.Restore();
      canvas.Save();
      canvas.ClipRect(canvasRectangle);

      if ((bool) GetValue(ExternalCircleVisibleProperty))
      {
        // The fill is drawn before the rim at the same radius, so the stroke lies over the fill's
        // edge.
        canvas.DrawCircle(lineX, lineY, currentRadius, _circlePaint);
        canvas.DrawCircle(lineX, lineY, currentRadius, _borderPaint);
      }

      if ((bool) GetValue(InternalCircleVisibleProperty))
        canvas.DrawCircle(lineX, lineY, middleRadius, _circlePaint);
    }
  }
}
