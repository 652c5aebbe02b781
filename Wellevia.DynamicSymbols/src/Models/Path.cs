/*
 * Builds a drawable outline as a list of segments plus a style, colour and stroke width. MoveTo
 * only sets the pen position. LineTo and CubicTo add a segment starting at the pen and move the
 * pen to its end, while AddRect adds a segment without moving the pen. Close appends a closing
 * segment at the last segment's end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wellevia.DynamicSymbols.Models
{
    public class Path
    {
        private readonly List<PathSegment> _segments = new List<PathSegment>();
        private Point _currentPosition;

        private PathStyle _style;
        private Color _color;
        private float _strokeWidth;

        public Point CurrentPosition
        {
            get => _currentPosition;
            private set => _currentPosition = value;
        }

        public List<PathSegment> Segments => _segments;

        public PathStyle Style
        {
            get => _style;
            set => _style = value;
        }

        public Color Color
        {
            get => _color;
            set => _color = value;
        }

        /// <summary>
        /// Flattens every segment's points in order. Point and Close segments have no Points array
        /// and add nothing.
        /// </summary>
        public Point[] Points => _segments.SelectMany(s => s.Points ?? Array.Empty<Point>()).ToArray();

        public float StrokeWidth
        {
            get => _strokeWidth;
            set => _strokeWidth = value;
        }

        public Path()
        {
        }

        /// <summary>
        /// Adds no segment, so a MoveTo between LineTo calls starts a new, unconnected run.
        /// </summary>
        public void MoveTo(Point point)
        {
            _currentPosition = point;
        }

        public void MoveTo(float x, float y)
        {
            MoveTo(new Point(x, y));
        }

        public void LineTo(Point point)
        {
            Line line = new Line(_currentPosition, point);

            PathSegment segment = new PathSegment(line);

            _segments.Add(segment);

            CurrentPosition = point;
        }

        public void LineTo(float x, float y)
        {
            LineTo(new Point(x, y));
        }

        public void CubicTo(Point c1, Point c2, Point end)
        {
            Cubic cubic = new Cubic(_currentPosition, c1, c2, end);

            PathSegment segment = new PathSegment(cubic);

            _segments.Add(segment);

            CurrentPosition = end;
        }

        /// <summary>
        /// The pen stays where it was, so a following LineTo starts from the previous position, not
        /// from the rectangle.
        /// </summary>
        public void AddRect(float left, float top, float right, float bottom)
        {
            Rect rect = new Rect(left, top, right, bottom);

            PathSegment segment = new PathSegment(rect);

            _segments.Add(segment);
        }
        
        public void AddRect(Rect rect)
        {
            PathSegment segment = new PathSegment(rect);

            _segments.Add(segment);
        }

        public void Close()
        {
            // Needs at least one segment: on an empty path the index is -1 and the list throws.
            // After a Close or Point segment, whose End is left at its default, the closing point
            // is that default.
            var prevSegment = _segments[_segments.Count - 1];
            PathSegment segment = new PathSegment(new Close(prevSegment.End));

            _segments.Add(segment);
        }
    }
}
