/*
 * Tagged union for one path segment. Each constructor fills only the field matching its type and
 * sets SegmentType to say which, leaving the other fields null. The Line, Cubic and Rect
 * constructors also copy the shape's start, end and point list, so callers can read them without
 * switching on the type.
 */
namespace Wellevia.DynamicSymbols.Models
{
    public struct PathSegment
    {
        private readonly Point? _point;
        private readonly Line? _line;
        private readonly Cubic? _cubic;
        private readonly Rect? _rect;
        private readonly Close? _close;

        private readonly PathSegmentType _segmentType;

        public Point? Point => _point;
        public Line? Line => _line;
        public Cubic? Cubic => _cubic;
        public Rect? Rect => _rect;
        public Close? Close => _close;

        public PathSegmentType SegmentType => _segmentType;

        public Point[] Points { get; }
        public Point Start { get; }
        public Point End { get; }
        

        /// <summary>
        /// Points stays null and Start and End keep their defaults, so Path.Points skips this
        /// segment.
        /// </summary>
        public PathSegment(Close close) : this()
        {
            _close = close;
            _segmentType = PathSegmentType.Close;
        }

        /// <summary>
        /// As with Close, no point list, start or end is set.
        /// </summary>
        public PathSegment(Point point) : this()
        {
            _point = point;
            _segmentType = PathSegmentType.Point;
        }

        public PathSegment(Line line) : this()
        {
            _line = line;
            _segmentType = PathSegmentType.Line;
            this.Start = line.Start;
            this.End = line.End;

            this.Points = line.Points;
        }

        public PathSegment(Cubic cubic) : this()
        {
            _cubic = cubic;
            _segmentType = PathSegmentType.Cubic;
            
            this.Start = cubic.Start;
            this.End = cubic.End;

            this.Points = cubic.Points;
        }

        /// <summary>
        /// Start and End are the rectangle's left-top and right-bottom corners, as Rect defines
        /// them.
        /// </summary>
        public PathSegment(Rect rect) : this()
        {
            _rect = rect;
            _segmentType = PathSegmentType.Rect;
            
            this.Start = rect.Start;
            this.End = rect.End;

            this.Points = rect.Points;
        }
    }
}
