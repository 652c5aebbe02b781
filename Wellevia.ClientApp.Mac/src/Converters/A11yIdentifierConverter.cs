using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// The accessibility identifier of a control: the control's identifier (the parameter), after
    /// the name of the screen it is on when there is one.
    /// </summary>
    public class A11yIdentifierConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value) ? $"{parameter}" : $"{value}_{parameter}";
        }
    }
}
