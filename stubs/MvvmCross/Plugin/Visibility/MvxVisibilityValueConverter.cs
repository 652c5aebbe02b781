// Stand-in for MvvmCross (not served): visible when the value counts as visible.
using System.Globalization;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Visibility
{
    public class MvxVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            return IsVisible(value) ? MvxVisibility.Visible : NotShown(parameter);
        }
    }
}
