/*
 * Holds a width and height, set through write-only properties or the two-value constructor, and
 * returns their ratio as Multiplier, with the HeightToWidth flag choosing which side is divided by
 * which.
 */
using System;
using AppKit;
namespace Cirrious.FluentLayouts.Mac.Extensions
{
    public class AspectRation
    {
        private nfloat _width;
        private nfloat _height;
        /// <summary>
        /// Defaults to false, so Multiplier divides width by height unless HeightToWidth is set;
        /// the two-value constructor never sets it.
        /// </summary>
        private bool _heightToWidth;

        public nfloat Width { set => _width = value; }
        public nfloat Height { set => _height = value; }
        public bool HeightToWidth { set => _heightToWidth = value; }

        public AspectRation()
        {
        }

        public AspectRation(nfloat width, nfloat height)
        {
            _width = width;
            _height = height;
        }

        public nfloat Multiplier
        {
            get
            {
                // Height 9 and width 16 give 0.5625 when HeightToWidth, else about 1.78; a zero
                // divisor yields infinity or NaN.
                return _heightToWidth ? _height / _width : _width / _height;
            }
        }
    }
}
