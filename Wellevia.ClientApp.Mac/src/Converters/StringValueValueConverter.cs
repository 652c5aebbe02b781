using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// The text of a value for a label: its string, empty for none. Bound by the name "StringValue".
    /// </summary>
    public class StringValueValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }
    }
}
