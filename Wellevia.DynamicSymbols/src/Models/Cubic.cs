/*
 * Immutable cubic Bézier segment made of a start point, two control points and an end point.
 */
namespace Wellevia.DynamicSymbols.Models
{
    public struct Cubic
    {
        public Point Start { get; }
        public Point End { get; }
        public Point FirstControl { get; }
        public Point SecondControl { get; }

        /// <summary>
        /// In curve order: start, first control, second control, end. Builds a new array on each
        /// read.
        /// </summary>
        public Point[] Points => new Point[] {Start, FirstControl, SecondControl, End};

        public Cubic(Point start, Point c1, Point c2, Point end)
        {
            Start = start;
            FirstControl = c1;
            SecondControl = c2;
            End = end;
        }
    }
}
