/*
 * Mutable axis-aligned rectangle given by its four edges, with no check that left ≤ right or top ≤
 * bottom.
 */
namespace Wellevia.DynamicSymbols.Models
{
    public struct Rect
    {
        private float _left;
        private float _top;
        private float _right;
        private float _bottom;

        public float Left
        {
            get => _left;
            set => _left = value;
        }

        public float Right
        {
            get => _right;
            set => _right = value;
        }

        public float Top
        {
            get => _top;
            set => _top = value;
        }

        public float Bottom
        {
            get => _bottom;
            set => _bottom = value;
        }

        /// <summary>
        /// Both corners follow the stored edges, so an unordered rectangle gives unordered corners.
        /// </summary>
        public Point Start => new Point(_left, _top);
        public Point End => new Point(_right, _bottom);

        /// <summary>
        /// Corner order is top-left, bottom-left, bottom-right, top-right.
        /// </summary>
        public Point[] Points => new Point[] {Start, new Point(_left, _bottom), End, new Point(_right, _top)};

        /// <summary>
        /// Callers order the edges themselves. For example, WhiteBoxSymbol turns start (10,20) and
        /// control (4,30) into Rect(4,20,10,30), giving Start (4,20) and End (10,30).
        /// </summary>
        public Rect(float left, float top, float right, float bottom)
        {
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
        }
    }
}
