/*
 * Converts between hex color strings and NSColor for bindings. Convert takes the leftmost run of
 * eight or six hex digits, splits it into two-digit pairs, and scales each pair from 0–255 to 0–1.
 * ConvertBack writes an NSColor as '#AARRGGBB'.
 */
using AppKit;
using Foundation;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public partial class StringToColorConverter : IMvxValueConverter
    {
        /// <summary>
        /// Eight digits are tried first, so a six-digit match never cuts an eight-digit value
        /// short.
        /// </summary>
        private const string HexColorMatch = @"([\dA-Fa-f]){8}|([\dA-Fa-f]){6}";
        private const string TwoCharGroupMatch = @".{2}";

        /// <summary>
        /// "RRGGBB" or "AARRGGBB" (as Xamarin.Forms writes it), with or without a leading '#';
        /// anything else gives null.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value is matched against an empty string, fails, and yields null.
            var match = System.Text.RegularExpressions.Regex.Match(value as string ?? string.Empty, HexColorMatch);
            if (!match.Success)
                return null;

            var bytes = new System.Collections.Generic.List<System.nfloat>();
            // For "80FF0000", the pairs give 0x80/255 ≈ 0.502 for alpha, then 1, 0 and 0.
            foreach (System.Text.RegularExpressions.Match pair in System.Text.RegularExpressions.Regex.Matches(match.Value, TwoCharGroupMatch))
                bytes.Add((System.nfloat)(System.Convert.ToInt32(pair.Value, 16) / 255f));

            // Six digits give three components and full opacity.
            return bytes.Count == 4
                ? NSColor.FromRgba(bytes[1], bytes[2], bytes[3], bytes[0])
                : NSColor.FromRgba(bytes[0], bytes[1], bytes[2], 1f);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is NSColor color))
                return null;
            // For example, 0.502 × 255 rounds to 128, which is written as "80".
            int Byte(System.nfloat component) => (int)System.Math.Round(component * 255);
            // Alpha is always written, so an opaque red comes back as "#FFFF0000".
            return $"#{Byte(color.AlphaComponent):X2}{Byte(color.RedComponent):X2}{Byte(color.GreenComponent):X2}{Byte(color.BlueComponent):X2}";
        }
    }
}
