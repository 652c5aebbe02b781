/*
 * Adapts an IDynamicSymbolsHandler to SkiaSharp by converting Skia colours and points into the
 * library's Color and Point types on the way in. On the way out, it turns the handler's paths into
 * SKDrawElement objects built on SKPath. A caller sets the style properties, calls Start with a
 * symbol type and first point, and then calls Update with further points or Cancel.
 * GetDrawElements then returns what to render. All drawing state lives in the wrapped handler, and
 * this class only forwards calls and converts values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellevia.DynamicSymbols.Models;
using SkiaSharp;

namespace Wellevia.DynamicSymbols.SkiaSharp.Extensions
{
    public class SKDynamicSymbolsHandler
    {
        private readonly IDynamicSymbolsHandler _dynamicSymbolsHandler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SKDynamicSymbolsHandler(Settings settings)
        {
            // This constructor creates its own DynamicSymbolsHandler, while the other stores
            // whatever implementation it is given without a null check.
            _dynamicSymbolsHandler = new DynamicSymbolsHandler(settings);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SKDynamicSymbolsHandler(IDynamicSymbolsHandler dynamicSymbolsHandler)
        {
            _dynamicSymbolsHandler = dynamicSymbolsHandler;
        }

        public float StrokeWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                _dynamicSymbolsHandler.StrokeWidth = value;
            }
        }

        public float Radius {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dynamicSymbolsHandler.Radius = value;
            }
        }

        public SKColor Color {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The byte channels are passed in red, green, blue, alpha order, the same order
                // GetDrawElements uses to build SKColor back from Color.
                _dynamicSymbolsHandler.Color = new Color(value.Red, value.Green, value.Blue, value.Alpha);
            }
        }

        public float Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                _dynamicSymbolsHandler.Scale = value;
            }
        }


        public bool IsDrawing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dynamicSymbolsHandler.IsDrawing; }
        }

        public bool IsSymbolBoundToOneAxis
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dynamicSymbolsHandler.IsSymbolBoundToOneAxis; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start(DynamicSymbolType type, SKPoint point)
        {
            // Coordinates are copied unchanged, with no scaling applied here, because Scale is
            // only forwarded to the handler.
            _dynamicSymbolsHandler.Start(type, new Point(point.X, point.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(SKPoint point)
        {
            _dynamicSymbolsHandler.Update(new Point(point.X, point.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            _dynamicSymbolsHandler.Cancel();
        }

        /// <summary>
        /// The symbol in progress as Skia paths, one element for each of its paths, with the
        /// path's colour, stroke width and style.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<SKDrawElement> GetDrawElements()
        {
            // ToList runs the projection at once, so each call allocates new SKPath objects from
            // the handler's current paths. Any PathStyle other than Fill becomes Stroke.
            return _dynamicSymbolsHandler.GetPaths().Select(path => new SKDrawElement
            {
                Path = ToSKPath(path),
                Color = new SKColor(path.Color.Red, path.Color.Green, path.Color.Blue, path.Color.Alpha),
                StrokeWidth = path.StrokeWidth,
                Style = path.Style == PathStyle.Fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke
            }).ToList();
        }

        /// <summary>
        /// Lines and curves that do not begin where the last one ended start a new contour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SKPath ToSKPath(Path path)
        {
            var skPath = new SKPath();
            // Holds where the last line or curve ended, while null means there is no current
            // point, so the next line or curve opens a contour with MoveTo.
            SKPoint? penPosition = null;

            foreach (var segment in path.Segments)
            {
                // Segment types not listed here fall through the switch and add nothing.
                switch (segment.SegmentType)
                {
                    case PathSegmentType.Point:
                        // A Point segment only moves the pen, which opens a new contour without
                        // drawing.
                        penPosition = ToSKPoint(segment.Point.Value);
                        skPath.MoveTo(penPosition.Value);
                        break;
                    case PathSegmentType.Line:
                    case PathSegmentType.Cubic:
                        var start = ToSKPoint(segment.Start);
                        // This comparison uses exact float equality on the nullable point. For
                        // example, a line from (0,0) to (10,0) followed by one from (10,0) to
                        // (10,10) joins as one contour, but a following line from (20,0) to (30,0)
                        // starts another.
                        if (penPosition != start)
                        {
                            skPath.MoveTo(start);
                        }

                        if (segment.SegmentType == PathSegmentType.Line)
                        {
                            skPath.LineTo(ToSKPoint(segment.End));
                        }
                        else
                        {
                            var cubic = segment.Cubic.Value;
                            skPath.CubicTo(ToSKPoint(cubic.FirstControl), ToSKPoint(cubic.SecondControl), ToSKPoint(cubic.End));
                        }

                        // For curves the pen is taken from segment.End rather than cubic.End, so
                        // the next segment's start is compared with that point.
                        penPosition = ToSKPoint(segment.End);
                        break;
                    case PathSegmentType.Rect:
                        var rect = segment.Rect.Value;
                        skPath.AddRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom));
                        // AddRect adds its own closed contour, so the pen is cleared and the next
                        // line or curve begins with MoveTo.
                        penPosition = null;
                        break;
                    case PathSegmentType.Close:
                        skPath.Close();
                        // Clearing the pen forces an explicit MoveTo even when the next segment
                        // starts where the closed contour began.
                        penPosition = null;
                        break;
                }
            }

            return skPath;
        }

        private static SKPoint ToSKPoint(Point point)
        {
            return new SKPoint(point.X, point.Y);
        }
    }
}
