/*
 * Draws a sequence of annotation elements and changes those elements while doing so. For each
 * element it looks up the page metadata in the score context and rescales the element's own path
 * into the current page's coordinates. Elements lying wholly above or below the page content are
 * skipped, and the rest are drawn with the provider's paint. On first draw, a near-duplicate last
 * point is trimmed. Stroke paths are then rebuilt as a straight polyline through their points.
 * SetData swaps the score context used for lookups.
 */
namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System.Collections.Generic;
  using global::KdaViewer.Models;
  using Core.Extensions;
  using Models;
  using SkiaSharp;
  using Utils;

  /// <summary>
  /// Renders score annotations
  /// </summary>
  public class AnnotationRenderer : IRenderer<IEnumerable<DrawElement>>
  {
    /// <summary>
    /// This field is not readonly because SetData replaces it.
    /// </summary>
    private IScoreContext _scoreContext;
    private readonly IAnnotationProvider _annotationProvider;

    /// <summary>
    /// Initializes an instance of type <see cref="AnnotationRenderer"/>.
    /// </summary>
    public AnnotationRenderer(IScoreContext scoreContext, IAnnotationProvider annotationProvider)
    {
      _scoreContext = scoreContext;
      _annotationProvider = annotationProvider;
    }

    /// <summary>
    /// Takes the score whose pages the annotations are drawn on.
    /// </summary>
    public void SetData(IScoreContext scoreContext)
    {
      _scoreContext = scoreContext;
    }

    public void Render(SKCanvas canvas, IEnumerable<DrawElement> data, SkiaRenderingOptions renderingOptions)
    {
      if (data == null) return;

      foreach (var dr in data)
      {
        DrawSingleDrawElement(canvas, dr, _scoreContext.GetPageMetaData(dr.PageNumber));
      }
    }

    private void DrawSingleDrawElement(SKCanvas canvas, DrawElement drawElement, PageModel pageData)
    {
      var dePath = drawElement.SkPath;

      // Synchronization of DrawElement on Max Page Size Change
      var renderingFactor = pageData?.RenderingFactor ?? 1;

      var originalPageBounds = pageData?.OriginalBounds;
      // The bounds come from the same lookup as pageData. If either bounds value is missing, the
      // element is not drawn.
      var currentPageBounds = _scoreContext.GetPageMetaData(drawElement.PageNumber)?.ContentBounds;

      if (originalPageBounds == null || currentPageBounds == null)
        return;

      // The matrix writes into the element's own path. With a factor of 2 and an original top of
      // 100, the point (10,150) becomes (20,100). A null or zero factor leaves the path as it is.
      if (pageData?.RenderingFactor > 0)
        dePath.Transform(SKMatrix.CreateScaleTranslation(renderingFactor, renderingFactor, 0, -(float)originalPageBounds.Value.Top * renderingFactor), dePath);

      // Only vertical overlap with the content bounds is checked, using the element's Bounds.
      if (drawElement.Bounds.Bottom < currentPageBounds.Value.Top || drawElement.Bounds.Top > currentPageBounds.Value.Bottom)
        return;

      using var paint = _annotationProvider.CreateBaseSkPaint(drawElement);
      // The current paint's typeface, when there is one, replaces the element's typeface.
      paint.Typeface = _scoreContext.GetCurrentPaint()?.Typeface ?? paint.Typeface;

      // Duplicate point handling, once an element: the element is marked simplified after it
      if (dePath.PointCount > 1 && !drawElement.IsSimplified)
      {
        // With a stroke width of 2, last points (0,0) and (1,1) lie about 1.41 apart, so the last
        // point is removed. Points farther apart than the width keep it and only resync the
        // bounds.
        PurgeDuplicatePoint(drawElement, paint.StrokeWidth);
        // The flag is set whichever branch ran, so the trimming happens once per element.
        drawElement.IsSimplified = true;
      }
      canvas.DrawPath(dePath, paint);

      // Only drawn strokes are rebuilt; a text's or a symbol's outlines keep their contours.
      if (dePath.VerbCount > 1 && drawElement.DrawElementType == DrawElementType.Path)
      {
        MigrateDrawElement(pageData, drawElement, dePath, paint);
      }
    }

    private void PurgeDuplicatePoint(DrawElement drawElement, float strokeWidth)
    {
      var (previousPoint, lastPoint) = (drawElement.SkPath.Points[drawElement.SkPath.PointCount - 2], drawElement.SkPath.LastPoint);
      if (SKPoint.Distance(lastPoint, previousPoint) > strokeWidth)
        drawElement.SyncBoundsI();
      else
        drawElement.SkPath.RemoveLastPoint();
    }

    private void MigrateDrawElement(PageModel pageData, DrawElement drawElement, SKPath dePath, SKPaint paint)
    {
      // Each point after the first becomes a straight segment. Curve control points and extra
      // contours are therefore joined into one polyline.
      var pPath = new SKPath();
      foreach (var point in dePath.Points)
      {
        if (pPath.PointCount == 0)
          pPath.MoveTo(point);
        else
          pPath.LineTo(point);
      }

      pPath.FillType = dePath.FillType;
      drawElement.SkPath = pPath;
      double originalPageTop = pageData.OriginalBounds?.Top ?? 0;
      // The new path is scaled and shifted again with the same factor and original top as above.
      drawElement.SkPath.Transform(SKMatrix.CreateScaleTranslation(pageData.RenderingFactor ?? 1, pageData.RenderingFactor ?? 1, 0, -(float)originalPageTop * (float)(pageData.RenderingFactor ?? 1)));
      // Bounds are resynced because the element's path has been replaced.
      drawElement.SyncBoundsI();
      using var directPaint = _annotationProvider.CreateBaseSkPaint(drawElement);
      directPaint.Typeface = _scoreContext.GetCurrentPaint()?.Typeface ?? directPaint.Typeface;
    }
  }
}
