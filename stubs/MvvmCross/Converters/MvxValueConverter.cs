// Stand-in for MvvmCross (not served): converter bases. The untyped one passes values through
// unless overridden; the typed one converts in the directions its subclass overrides.
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        /// <summary>
        /// MvvmCross's untyped base throws NotImplementedException here instead of returning the
        /// value.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        /// <summary>
        /// A wrongly typed value throws here; MvvmCross catches conversion failures and returns
        /// MvxBindingConstant.UnsetValue.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value == null ? default(TFrom) : (TFrom)value, targetType, parameter, culture);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value == null ? default(TTo) : (TTo)value, targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert to {typeof(TTo).Name}");
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert back to {typeof(TFrom).Name}");
        }
    }
}
