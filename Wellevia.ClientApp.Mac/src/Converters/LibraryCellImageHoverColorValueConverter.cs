using System;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// A library row's image backdrop: dimmed dark blue while the overlay shows, clear otherwise.
    /// </summary>
    public class LibraryCellImageHoverColorValueConverter : MvxValueConverter<bool, NSColor>
    {
        protected override NSColor Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Colors.DarkBlue.ColorWithAlphaComponent(0.5f) : NSColor.Clear;
        }
    }
}
