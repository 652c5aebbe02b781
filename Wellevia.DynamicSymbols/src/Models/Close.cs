/*
 * Closing segment that records the point its path ends on, taken from the previous segment's end.
 */
namespace Wellevia.DynamicSymbols.Models
{
    public struct Close
    {
        private readonly Point _point;
        
        public Point Point => _point;

        public Close(Point p)
        {
            _point = p;
        }

        public PathSegmentType SegmentType => PathSegmentType.Close;
    }
}
