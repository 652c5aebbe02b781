/*
 * Immutable straight segment between two points; Points returns a fresh two-element array on each
 * read.
 */
namespace Wellevia.DynamicSymbols.Models
{
    public struct Line
    {
        public Point Start { get; }
        public Point End { get; }
        
        public Point[] Points => new []{ Start, End };

        public Line(Point start, Point end)
        {
            this.Start = start;
            this.End = end;
        }
    }
}
