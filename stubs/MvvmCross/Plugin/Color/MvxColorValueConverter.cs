// Stand-in for MvvmCross (not served): base of the color converters: the subclass turns the value
// into a color, which the registered IMvxNativeColor turns into the platform's color (the color
// itself when none is registered).
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Convert(value, parameter, culture);
            var ioc = Mvx.IoCProvider;
            if (ioc != null && ioc.TryResolve(out IMvxNativeColor native))
                return native.ToNative(color);
            return color;
        }

        protected abstract System.Drawing.Color Convert(object value, object parameter, CultureInfo culture);
    }
}
