// Stand-in for MvvmCross (not served): what a fluent binding description collects (target and its
// property, source path or expression, converter, fallback, mode) and the binding it creates.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.BindingContext
{
    public abstract class MvxBaseFluentBindingDescription<TTarget> where TTarget : class
    {
        private readonly IMvxBindingContextOwner _owner;
        private object _target;
        private string _targetName;
        private Func<IMvxSourceValue> _sourceFactory;
        private IMvxValueConverter _converter;
        private string _converterName;
        private object _converterParameter;
        private object _fallbackValue;
        private bool _hasFallback;
        private MvxBindingMode _mode = MvxBindingMode.Default;
        private bool _applied;
        private Func<object, System.Windows.Input.ICommand> _commandFactory;

        protected MvxBaseFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            _owner = owner;
            _target = target;
        }

        /// <summary>
        /// v => v.Prop names Prop; v => v.Child.Prop binds Prop of the child; any other expression
        /// (e.g. v => v.BindVisible()) is evaluated on the target to give the name.
        /// </summary>
        protected void SetTargetProperty(LambdaExpression targetProperty)
        {
            var body = StripConvert(targetProperty.Body);
            if (body is MemberExpression member)
            {
                _targetName = member.Member.Name;
                if (member.Expression != targetProperty.Parameters[0] && member.Expression != null && _target != null)
                    _target = Expression.Lambda(member.Expression, targetProperty.Parameters).Compile().DynamicInvoke(_target);
                return;
            }
            _targetName = targetProperty.Compile().DynamicInvoke(_target)?.ToString();
        }

        protected void SetTargetProperty(string targetProperty) => _targetName = targetProperty;

        protected void SetSourcePath(string path)
        {
            _sourceFactory = () => new MvxPathSource(path);
        }

        protected void SetSourcePath(LambdaExpression sourceProperty)
        {
            var path = PathOf(sourceProperty.Body, sourceProperty.Parameters[0]);
            if (path != null)
            {
                SetSourcePath(path);
                return;
            }
            // Any other lambda, such as one that calls a method or does arithmetic, becomes a
            // computed source in this stub. MvvmCross's own property-expression parser throws
            // instead for anything that is not a plain member chain from the parameter.
            SetSourceExpression(sourceProperty);
        }

        /// <summary>The value is the expression computed on the data context, again on each change of a property it reads.</summary>
        protected void SetSourceExpression(LambdaExpression sourceExpression)
        {
            var compiled = sourceExpression.Compile();
            var paths = ReadPaths(sourceExpression);
            _sourceFactory = () => new MvxCombinedSource(paths, context => compiled.DynamicInvoke(context), sourceExpression.ReturnType);
        }

        /// <summary>The binding takes the command the delegate makes from the data context (MvxDelegateBinding).</summary>
        protected void SetCommandDelegate(Func<object, System.Windows.Input.ICommand> commandFactory)
        {
            _commandFactory = commandFactory;
        }

        protected void SetConverter(IMvxValueConverter converter, object parameter)
        {
            _converter = converter;
            _converterName = null;
            _converterParameter = parameter;
        }

        protected void SetConverter(string converterName, object parameter)
        {
            _converter = null;
            _converterName = converterName;
            _converterParameter = parameter;
        }

        protected void SetFallback(object fallback)
        {
            _fallbackValue = fallback;
            _hasFallback = true;
        }

        protected void SetMode(MvxBindingMode mode) => _mode = mode;

        /// <summary>Creates the binding and registers it in the owner's binding context (once).</summary>
        public virtual void Apply()
        {
            if (_applied)
                return;
            _applied = true;
            var context = _owner.BindingContext
                ?? throw new InvalidOperationException($"{_owner.GetType().Name} has no binding context");
            context.RegisterBinding(_target, CreateBinding());
        }

        private IMvxUpdateableBinding CreateBinding()
        {
            var targetName = _targetName;
            if (_commandFactory != null)
                return new MvxDelegateBinding(_target, targetName, _commandFactory);
            if (targetName == null && _target != null)
                (MvvmCross.Base.MvxSingleton<IMvxBindingNameRegistry>.Instance ?? new MvxBindingNameRegistry())
                    .TryDefaultBindingNameFor(_target.GetType(), out targetName);
            var converter = _converter;
            if (_converterName != null)
            {
                converter = MvvmCross.Base.MvxSingleton<IMvxValueConverterRegistry>.Instance?.Find(_converterName);
                if (converter == null)
                    MvxLog.Instance.Warn("Binding: no value converter named '{0}'", _converterName);
            }
            var source = _sourceFactory?.Invoke() ?? new MvxPathSource(string.Empty);
            return new MvxFullBinding(_target, targetName, source, converter, _converterParameter, _fallbackValue, _hasFallback, _mode);
        }

        private static Expression StripConvert(Expression expression)
        {
            while (expression is UnaryExpression unary
                && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs))
                expression = unary.Operand;
            return expression;
        }

        /// <summary>"A.B" for p => p.A.B, "" for p => p; null for anything else.</summary>
        private static string PathOf(Expression expression, ParameterExpression parameter)
        {
            expression = StripConvert(expression);
            if (expression == parameter)
                return string.Empty;
            if (expression is MemberExpression member && member.Expression != null)
            {
                var inner = PathOf(member.Expression, parameter);
                return inner == null ? null : inner.Length == 0 ? member.Member.Name : inner + "." + member.Member.Name;
            }
            return null;
        }

        /// <summary>The longest property paths from the parameter that the expression reads.</summary>
        private static IEnumerable<string> ReadPaths(LambdaExpression expression)
        {
            var finder = new PathFinder(expression.Parameters[0]);
            finder.Visit(expression.Body);
            return finder.Paths;
        }

        private class PathFinder : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;

            public PathFinder(ParameterExpression parameter)
            {
                _parameter = parameter;
            }

            public List<string> Paths { get; } = new List<string>();

            protected override Expression VisitMember(MemberExpression node)
            {
                var path = PathOf(node, _parameter);
                if (path == null)
                    return base.VisitMember(node);
                Paths.Add(path);
                return node;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == _parameter)
                    Paths.Add(string.Empty);
                return node;
            }
        }
    }
}
