/*
 * Shows a bound collection only when it holds at least one item. The value is reduced to true or
 * false, and the visibility base class maps that bool to a visibility value; null maps as false.
 */
using MvvmCross.Converters;
using MvvmCross.Plugin.Visibility;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class IListLengthToVisibilityConverter : MvxVisibilityValueConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return base.Convert(false, targetType, parameter, culture);
            }

            // IList is tested first because its Count needs no enumeration.
            if (value is IList)
            {
                IList collection = value as IList;
                if (collection != null && collection.Count > 0)
                {
                    return base.Convert(true, targetType, parameter, culture);
                }
            }
            else if (value is IEnumerable)
            {
                IEnumerable collection = value as IEnumerable;
                // Cast<object>().Count() walks the whole sequence, and a non-empty string also
                // counts as a list with items.
                if (collection != null && collection.Cast<object>().Count() > 0)
                {
                    return base.Convert(true, targetType, parameter, culture);
                }
            }

            return base.Convert(false, targetType, parameter, culture);
        }
    }
}
