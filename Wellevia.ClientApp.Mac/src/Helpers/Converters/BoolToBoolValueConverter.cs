using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Helpers.Converters
{
    /// <summary>
    /// True gives TrueOrFalseValue and false its opposite: with TrueOrFalseValue false the value
    /// is turned around.
    /// </summary>
    public class BoolToBoolValueConverter : MvxValueConverter<bool, bool>
    {
        public bool TrueOrFalseValue { get; set; } = true;

        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? TrueOrFalseValue : !TrueOrFalseValue;
        }
    }
}
