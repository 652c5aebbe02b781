using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using MvvmCross.Converters;
using MvvmCross.Platforms.Mac.Views;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Binds a view's property to a value read from its view model, one way.
    /// </summary>
    public static class OneWayBindExtensions
    {
        /// <summary>
        /// Sets the target property to the source's value (through the converter when given) now
        /// and each time the view's view model reports a change.
        /// </summary>
        public static void OneWayBind<TTarget, TSource>(this MvxViewController view, Expression<Func<TTarget>> target, Expression<Func<TSource>> source, IMvxValueConverter converter = null)
        {
            var member = (MemberExpression)target.Body;
            var property = (PropertyInfo)member.Member;
            var owner = Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile();
            var read = source.Compile();

            void Update()
            {
                object value = read();
                if (converter != null)
                    value = converter.Convert(value, property.PropertyType, null, CultureInfo.CurrentUICulture);
                property.SetValue(owner(), value);
            }

            Update();
            if (view.ViewModel is INotifyPropertyChanged viewModel)
                viewModel.PropertyChanged += (sender, e) => Update();
        }
    }
}
