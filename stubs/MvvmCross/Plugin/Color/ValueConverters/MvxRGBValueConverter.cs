// Stand-in for MvvmCross (not served): a color from a hex string: "#RGB", "#RRGGBB" or
// "#AARRGGBB" (the "#" is optional); anything else gives black.
using System.Globalization;

namespace MvvmCross.Plugin.Color.ValueConverters
{
    public class MvxRGBValueConverter : MvxColorValueConverter
    {
        protected override System.Drawing.Color Convert(object value, object parameter, CultureInfo culture)
        {
            var hex = (value as string ?? string.Empty).Trim().TrimStart('#');
            if (hex.Length == 3)
                hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
            if (hex.Length == 6)
                hex = "FF" + hex;
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
                return System.Drawing.Color.Black;
            return System.Drawing.Color.FromArgb(unchecked((int)argb));
        }
    }
}
