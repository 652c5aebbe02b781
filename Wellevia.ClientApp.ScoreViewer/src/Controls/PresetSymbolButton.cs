/*
 * Draws one stroked SVG path symbol on a Skia canvas, with a selected and an unselected look.
 * Setting PathData parses the string into two path objects and, the first time, builds a wide and
 * a narrow round-capped paint. The colour properties feed Tint and BackgroundTint, which those
 * paints read only when they are built. OnPaintSurface strokes the path wide then narrow when
 * selected, and only wide when not, and changing IsSelected invalidates the surface so it redraws.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  public partial class PresetSymbolButton : SKCanvasView
  {
    public static readonly BindableProperty PathDataProperty = BindableProperty.Create(nameof(PathData), typeof(string), typeof(PresetSymbolButton), null, BindingMode.OneTime, null, SvgDataChanged);
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(PresetSymbolButton), false, propertyChanged: IsSelectedChanged);
    public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(PresetSymbolButton), Color.Black, propertyChanged: SelectedColorChanged);
    public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(PresetSymbolButton), Color.DarkGray, propertyChanged: ForegroundColorChanged);

    private SKPath _backgroundPath;
    private SKPath _foregroundPath;
    private SKPaint _backgroundPaint;
    private SKPaint _foregroundPaint;

    /// <summary>
    /// Skia colours of SelectedColor and ForegroundColor, starting at their defaults.
    /// </summary>
    private SKColor Tint { get; set; } = Color.Black.ToSKColor();
    private SKColor BackgroundTint { get; set; } = Color.DarkGray.ToSKColor();
    
    public bool IsSelected
    {
      set => SetValue(IsSelectedProperty, value);
    }

    public Color SelectedColor
    {
      set => SetValue(SelectedColorProperty, value);
    }

    public Color ForegroundColor
    {
      set => SetValue(ForegroundColorProperty, value);
    }

    public string PathData
    {
      set => SetValue(PathDataProperty, value);
    }

    /// <summary>
    /// This handler only updates Tint, so a SelectedColor set after the first non-blank PathData
    /// does not reach the foreground paint already built.
    /// </summary>
    private static void SelectedColorChanged(BindableObject obj, object oldValue, object newValue)
    {
      ((PresetSymbolButton) obj).Tint = ((Color) newValue).ToSKColor();
    }

    private static void ForegroundColorChanged(BindableObject obj, object oldValue, object newValue)
    {
      ((PresetSymbolButton) obj).BackgroundTint = ((Color) newValue).ToSKColor();
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
      var canvas = e.Surface.Canvas;
      canvas.Clear(SKColors.Transparent);
      // The paths exist only once a non-blank PathData has reached SvgDataChanged, so this check
      // also keeps DrawPath away from unset paths.
      if (string.IsNullOrWhiteSpace((string)GetValue(PathDataProperty)))
        return;
      if ((bool) GetValue(IsSelectedProperty))
      {
        // The 6-pixel stroke in BackgroundTint goes down first and the 3-pixel stroke in Tint goes
        // over it, leaving a 1.5-pixel band of the background colour on each side.
        canvas.DrawPath(_backgroundPath, _backgroundPaint);
        canvas.DrawPath(_foregroundPath, _foregroundPaint);
      }
      else
        canvas.DrawPath(_foregroundPath, _backgroundPaint);
    }

    private static void SvgDataChanged(BindableObject obj, object oldValue, object newValue)
    {
      if (!(newValue is string segment) || string.IsNullOrWhiteSpace(segment))
        return;

      var button = (PresetSymbolButton) obj;

      button._backgroundPaint = button._backgroundPaint ?? new SKPaint
      {
        Style = SKPaintStyle.Stroke,
        Color = button.BackgroundTint,
        IsAntialias = true,
        StrokeWidth = 6.0f,
        StrokeCap = SKStrokeCap.Round,
        StrokeJoin = SKStrokeJoin.Round
      };

      button._foregroundPaint = button._foregroundPaint ?? new SKPaint
      {
        Style = SKPaintStyle.Stroke,
        Color = button.Tint,
        IsAntialias = true,
        StrokeWidth = 3.0f,
        StrokeCap = SKStrokeCap.Round,
        StrokeJoin = SKStrokeJoin.Round
      };
      
      // The old paths are disposed before they are replaced, which frees their native memory.
      // Parsing twice gives each field its own SKPath, so disposing one never frees the other.
      button._backgroundPath?.Dispose();
      button._foregroundPath?.Dispose();
      button._foregroundPath = SKPath.ParseSvgPathData(segment);
      button._backgroundPath = SKPath.ParseSvgPathData(segment);
    }

    private static void IsSelectedChanged(BindableObject obj, object oldValue, object newValue)
    {
      var button = (PresetSymbolButton)obj;
      button.InvalidateSurface();
    }
  }
}
