using System;
using System.Globalization;
using Wellevia.ClientApp.Mac.Plugins.Visibility.Mac;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// A value that counts as visible shows the view: the result is the NSView Hidden flag, as
    /// the Mac visibility gives it.
    /// </summary>
    public class NsBoolToVisibilityValueConverter : MacVisibilityConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new MvxMacVisibility().ToNative(Convert(value, parameter, culture));
        }
    }
}
