namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Insets of a child from its container's edges, in points: top, left, bottom, right.
    /// </summary>
    public class EdgeOffsets
    {
        public EdgeOffsets(float top, float left, float bottom, float right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public float Top { get; }
        public float Left { get; }
        public float Bottom { get; }
        public float Right { get; }
    }
}
