using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// Cuts a text longer than the row has room for, ending it with an ellipsis.
    /// </summary>
    public class MaxCharacterConverter : MvxValueConverter<string, string>
    {
        private const int MaxCharacters = 20;

        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Length <= MaxCharacters)
                return value;
            return value.Substring(0, MaxCharacters - 1) + "…";
        }
    }
}
