/*
 * Mutable RGBA colour value. The three-channel constructor sets alpha to 255, which makes the
 * colour fully opaque.
 */
namespace Wellevia.DynamicSymbols.Models
{
    /// <summary>
    /// Stores channels as bytes 0–255.
    /// </summary>
    public struct Color
    {
        /// <summary>
        /// A default Color has every channel 0, the same as Transparent.
        /// </summary>
        private byte _alpha;
        private byte _red;
        private byte _green;
        private byte _blue;

        public byte Red { get => _red; set => _red = value; }
        public byte Green { get => _green; set => _green = value; }
        public byte Blue { get => _blue; set => _blue = value; }
        public byte Alpha { get => _alpha; set => _alpha = value; }

        public Color(byte red, byte green, byte blue)
        {
            _red = red;
            _green = green;
            _blue = blue;
            _alpha = 255;
        }

        public Color(byte red, byte green, byte blue, byte alpha)
        {
            _red = red;
            _green = green;
            _blue = blue;
            _alpha = alpha;
        }

        /// <summary>
        /// Each read builds a new value, so changing a channel on the result leaves later reads
        /// unaffected.
        /// </summary>
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0, 0, 0, 0);
    }
}
