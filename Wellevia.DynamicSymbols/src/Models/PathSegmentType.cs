namespace Wellevia.DynamicSymbols.Models
{
    /// <summary>
    /// Tells which field of a PathSegment is set.
    /// </summary>
    public enum PathSegmentType
    {
        Point,
        Line,
        Cubic,
        Rect,
        Close
    }
}
