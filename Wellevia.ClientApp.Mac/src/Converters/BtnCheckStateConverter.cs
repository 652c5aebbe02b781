/*
 * Converts between a bool and an on/off button cell state for MvvmCross bindings, so a check-style
 * button can bind to a bool property.
 */
using AppKit;
using Cirrious.FluentLayouts.Mac.Extensions;
using MvvmCross.Converters;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// MvvmCross converter from a bool to a button cell state.
    /// </summary>
    public class BtnCheckStateConverter : MvxValueConverter<bool, NSCellStateValue>
    {
        protected override NSCellStateValue Convert(bool value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True gives On and false gives Off.
            return value ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        protected override bool ConvertBack(NSCellStateValue value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only On reads back as true, so a mixed cell state becomes false.
            return value == NSCellStateValue.On;
        }
    }
}
