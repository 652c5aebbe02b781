// Stand-in for MvvmCross (not served): converts a value to a visibility, then to the platform's
// value through the registered IMvxNativeVisibility (the MvxVisibility itself when none is).
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Visibility
{
    public abstract class MvxBaseVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Convert(value, parameter, culture);
            var ioc = Mvx.IoCProvider;
            if (ioc != null && ioc.TryResolve(out IMvxNativeVisibility native))
                return native.ToNative(visibility);
            return visibility;
        }

        protected abstract MvxVisibility Convert(object value, object parameter, CultureInfo culture);

        /// <summary>A true bool, a non-zero number, a non-empty string or any other non-null object counts as visible.</summary>
        protected static bool IsVisible(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool flag:
                    return flag;
                case string text:
                    return text.Length > 0;
                case MvxVisibility visibility:
                    return visibility == MvxVisibility.Visible;
                case IConvertible number when !(value is char) && !(value is DateTime) && !(value is Enum):
                    return System.Convert.ToDouble(number, CultureInfo.InvariantCulture) != 0;
                default:
                    return true;
            }
        }

        /// <summary>The parameter "hide" (or true) keeps the space of a view that isn't shown.</summary>
        protected static MvxVisibility NotShown(object parameter)
        {
            return parameter is bool keep && keep || "hide".Equals(parameter as string, StringComparison.OrdinalIgnoreCase)
                ? MvxVisibility.Hidden
                : MvxVisibility.Collapsed;
        }
    }
}
