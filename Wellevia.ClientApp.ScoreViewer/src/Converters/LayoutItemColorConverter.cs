/*
 * Colours a layout item by a bool selection flag, using two hex colours defined in the class
 * itself rather than in ColorConstants: true gives the red, anything else the dark grey.
 */
using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    public partial class LayoutItemColorConverter : IValueConverter {
        private const string DarkGreyColor = "#1f2f44";
        private const string WelleviaRedColor = "#ff1c32";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LayoutItemColorConverter() { }

        /// <summary>
        /// A selected layout item (true) is red, the others dark grey.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Color.FromHex(value is bool isSelected && isSelected ? WelleviaRedColor : DarkGreyColor);

        /// <summary>
        /// The comparison is on the parsed Color, so only a value equal to the red maps back to
        /// true.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Color color && color == Color.FromHex(WelleviaRedColor);
    }
}
