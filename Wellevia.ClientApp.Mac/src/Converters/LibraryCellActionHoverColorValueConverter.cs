using System;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// A library row's action area: grey blue while the row is marked, clear otherwise.
    /// </summary>
    public class LibraryCellActionHoverColorValueConverter : MvxValueConverter<bool, NSColor>
    {
        protected override NSColor Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Colors.GrayBlue : NSColor.Clear;
        }
    }
}
