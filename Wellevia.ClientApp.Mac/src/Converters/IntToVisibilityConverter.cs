/*
 * Shows an element only for a positive int: 0 and -3 hide it and 1 shows it. Null or any value
 * that is not an int, even a boxed long, also hides it through the same base mapping.
 */
using MvvmCross.Converters;
using MvvmCross.Plugin.Visibility;
using System.Globalization;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class IntToVisibilityConverter : MvxVisibilityValueConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int i)
            {
                if (i <= 0)
                {
                    return base.Convert(false, targetType, parameter, culture);
                }

                return base.Convert(true, targetType, parameter, culture);
            }

            return base.Convert(false, targetType, parameter, culture);
        }
    }
}
