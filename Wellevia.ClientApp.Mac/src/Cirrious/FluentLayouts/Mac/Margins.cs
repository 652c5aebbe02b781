/*
 * Holds a layout's four edge margins and its horizontal and vertical spacing as floats, set
 * through write-only properties or one of four constructors. Any value not given stays 0, so new
 * Margins(8) gives spacing 8 in both directions and 0 on all four edges.
 */
using AppKit;

namespace Cirrious.FluentLayouts.Mac
{
    public class Margins
    {
        private float _allHorizontal;
        private float _allVertical;
        private float _left;
        private float _top;
        private float _right;
        private float _bottom;

        public float Top
        {
            set => _top = value;
        }

        public float Bottom
        {
            set => _bottom = value;
        }

        public float Left
        {
            set => _left = value;
        }

        public float Right
        {
            set => _right = value;
        }

        public float VSpacing
        {
            set => _allVertical = value;
        }

        public float HSpacing
        {
            set => _allHorizontal = value;
        }

        public Margins()
        {
        }

        public Margins(float all)
        {
            _allHorizontal = all;
            _allVertical = all;

        }

        public Margins(float allHorizontal, float allVertical)
        {
            _allHorizontal = allHorizontal;
            _allVertical = allVertical;
        }

        /// <summary>
        /// hspacing and vspacing fill the same fields as the two-value constructor, so new
        /// Margins(4, 2, 4, 2) leaves both spacings at 0.
        /// </summary>
        public Margins(float left, float top, float right, float bottom, float hspacing = 0.0f, float vspacing = 0.0f)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
            _allHorizontal = hspacing;
            _allVertical = vspacing;
        }
    }
}
