/*
 * Value converter for bindings that flips a boolean in both directions, so a control can bind to
 * the opposite of a flag; values that are not booleans, null included, pass through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace KdaViewer.Helpers
{
    public class InvertedBool : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool boolValue ? !boolValue : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool boolValue ? !boolValue : value;
        }
        #endregion
    }
}
