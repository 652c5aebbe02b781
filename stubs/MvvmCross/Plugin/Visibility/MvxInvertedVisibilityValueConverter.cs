// Stand-in for MvvmCross (not served): visible when the value does not count as visible.
using System.Globalization;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Visibility
{
    public class MvxInvertedVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            return IsVisible(value) ? NotShown(parameter) : MvxVisibility.Visible;
        }
    }
}
