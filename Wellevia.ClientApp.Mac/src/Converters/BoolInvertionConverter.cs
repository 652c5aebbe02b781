/*
 * A two-way binding converter that negates a bool in both directions. A null value becomes false
 * either way, and any value that is not a bool makes the cast throw InvalidCastException.
 */
using System;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class BoolInvertionConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return !(Boolean)value;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return !(Boolean)value;
            }
            return false;
        }


    }
}
