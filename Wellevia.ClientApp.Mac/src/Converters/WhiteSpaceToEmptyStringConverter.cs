using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// Passes text through, but turns text made only of white space (or null) into an empty string,
    /// in both directions.
    /// </summary>
    public class WhiteSpaceToEmptyStringConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value) ? string.Empty : value;
        }

        protected override string ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value) ? string.Empty : value;
        }
    }
}
