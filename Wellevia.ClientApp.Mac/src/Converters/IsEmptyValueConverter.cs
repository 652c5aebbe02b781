using System;
using System.Collections;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// True for no value, blank text or an empty list; a view hidden by it shows only with content.
    /// Bound by the name "IsEmpty".
    /// </summary>
    public class IsEmptyValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return true;
                case string text:
                    return string.IsNullOrWhiteSpace(text);
                case IEnumerable items:
                    return !items.GetEnumerator().MoveNext();
                default:
                    return false;
            }
        }
    }
}
