/*
 * Works like ActiveLayerColorConverter but with the tomato red: true gives red, anything else
 * (false, null, a non-bool) gives grey, and only the red converts back to true.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Helpers;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    public partial class BooleanToBookmarkColorConverter : IValueConverter {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BooleanToBookmarkColorConverter() { }

        /// <summary>
        /// A set bookmark (true) is drawn red, an unset one grey.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Color.FromHex(value is bool isSet && isSet ? ColorConstants.TomatoRedColor : ColorConstants.PinkishGreyColor);

        /// <summary>
        /// A non-Color value, or any colour but the red such as the grey, yields false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Color color && color == Color.FromHex(ColorConstants.TomatoRedColor);
    }
}
