using AppKit;

namespace Cirrious.FluentLayouts.Mac.RowSet
{
    // The rowset is the specification of the number of rows in a widget
    public class RowSetTemplate
    {
        /// <summary>
        /// All three values default to zero until set and can only be written from outside.
        /// </summary>
        private float _topMargin;
        private float _bottomMargin;
        private float _vInterspacing;

        public float TopMargin { set => _topMargin = value; }
        public float BottomMargin { set => _bottomMargin = value; }
        public float VInterspacing { set => _vInterspacing = value; }
    }
}
