/*
 * Only ConvertBack is overridden: any NSImage yields true, and null or any other value yields
 * false. The forward direction is left to the MvvmCross base class.
 */
using AppKit;
using Cirrious.FluentLayouts.Mac.Extensions;
using MvvmCross.Converters;
using System.Globalization;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class SavedImageBoolConverter : MvxValueConverter<bool, NSImage>
    {
        public override object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value is NSImage)
            {
                return true;
            }

            return false;
        }
    }
}
