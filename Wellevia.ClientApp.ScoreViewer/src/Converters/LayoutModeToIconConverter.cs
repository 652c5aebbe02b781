/*
 * Maps a LayoutMode value to the matching page layout icon constant, choosing the gray variant on
 * request; the conversion runs one way only.
 */
using System;
using System.Globalization;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Helpers.Constants;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    public partial class LayoutModeToIconConverter : IValueConverter {
        /// <summary>
        /// Converter for the layout mode icon; its constructor does no work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LayoutModeToIconConverter() { }

        /// <summary>
        /// The icon of a layout mode; a true parameter (or "Gray") gives the gray variant.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or one that is not a LayoutMode yields null instead of throwing.
            if (!(value is LayoutMode mode))
                return null;
            // A bool parameter is used as it is; any other parameter counts as gray only if it is
            // the string "Gray" in any letter case, so null or a number gives the normal icon. For
            // example, Fit with "gray" gives PageFitIconGray.
            var gray = parameter is bool b ? b : string.Equals(parameter as string, "Gray", StringComparison.OrdinalIgnoreCase);
            switch (mode)
            {
                case LayoutMode.Fit: return gray ? PageLayoutConstants.PageFitIconGray : PageLayoutConstants.PageFitIcon;
                case LayoutMode.Fill: return gray ? PageLayoutConstants.PageFillIconGray : PageLayoutConstants.PageFillIcon;
                case LayoutMode.TwoPages: return gray ? PageLayoutConstants.TwoPagesIconGray : PageLayoutConstants.TwoPagesIcon;
                case LayoutMode.Grid: return gray ? PageLayoutConstants.GridIconGray : PageLayoutConstants.GridIcon;
                // Layout modes without a case here also give null.
                default: return null;
            }
        }

        /// <summary>
        /// Converting back always throws, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
