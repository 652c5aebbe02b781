using System;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// A library row's underline: the accent colour while the row is marked, clear otherwise.
    /// </summary>
    public class LibraryCellUnderlineConverter : MvxValueConverter<bool, NSColor>
    {
        protected override NSColor Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Colors.AccentColor : NSColor.Clear;
        }
    }
}
