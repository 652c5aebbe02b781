// Stand-in for MvvmCross (not served): the fluent binding description, typed by its source (in a
// binding set) or untyped (CreateBinding, the source type is given in To).
using System;
using System.Linq.Expressions;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// MvvmCross's typed fluent description also offers calls such as CommandParameter and
    /// WithClearBindingKey, which this stub does not have, so chains that use them will not compile
    /// against it.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget, TSource> : MvxBaseFluentBindingDescription<TTarget> where TTarget : class
    {
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
            : base(owner, target)
        {
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            SetTargetProperty(targetPropertyName);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            SetTargetProperty(targetProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            SetSourcePath(sourcePath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            SetSourcePath(sourceProperty);
            return this;
        }

        /// <summary>Binds to a value computed from the source, recomputed when a property it reads changes.</summary>
        public MvxFluentBindingDescription<TTarget, TSource> ToExpression(Expression<Func<TSource, object>> sourceExpression)
        {
            SetSourceExpression(sourceExpression);
            return this;
        }

        /// <summary>Binds to the command the delegate makes from the source: a command target gets it, any other target has it run (MvxDelegateBinding).</summary>
        public MvxFluentBindingDescription<TTarget, TSource> ToDelegate(Func<TSource, System.Windows.Input.ICommand> commandFactory)
        {
            SetCommandDelegate(context => context is TSource source ? commandFactory(source) : null);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            SetConverter(converter, converterParameter);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            SetConverter(converterName, converterParameter);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter, new()
        {
            SetConverter(new TValueConverter(), converterParameter);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback)
        {
            SetFallback(fallback);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            SetMode(mode);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);

        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);

        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource() => Mode(MvxBindingMode.OneWayToSource);
    }

    public class MvxFluentBindingDescription<TTarget> : MvxBaseFluentBindingDescription<TTarget> where TTarget : class
    {
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
            : base(owner, target)
        {
        }

        public MvxFluentBindingDescription<TTarget> For(string targetPropertyName)
        {
            SetTargetProperty(targetPropertyName);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> For(Expression<Func<TTarget, object>> targetProperty)
        {
            SetTargetProperty(targetProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> To(string sourcePath)
        {
            SetSourcePath(sourcePath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> To<TSource>(Expression<Func<TSource, object>> sourceProperty)
        {
            SetSourcePath(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            SetConverter(converter, converterParameter);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> WithConversion(string converterName, object converterParameter = null)
        {
            SetConverter(converterName, converterParameter);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> WithFallback(object fallback)
        {
            SetFallback(fallback);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> Mode(MvxBindingMode mode)
        {
            SetMode(mode);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> OneWay() => Mode(MvxBindingMode.OneWay);

        public MvxFluentBindingDescription<TTarget> TwoWay() => Mode(MvxBindingMode.TwoWay);

        public MvxFluentBindingDescription<TTarget> OneTime() => Mode(MvxBindingMode.OneTime);
    }
}
