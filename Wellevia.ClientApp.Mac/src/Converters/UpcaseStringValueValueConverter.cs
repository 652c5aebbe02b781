using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// The text of a value in capitals, empty for none. Bound by the name "UpcaseStringValue".
    /// </summary>
    public class UpcaseStringValueValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToUpper(culture) ?? string.Empty;
        }
    }
}
