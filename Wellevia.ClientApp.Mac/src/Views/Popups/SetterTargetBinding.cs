using System;
using MvvmCross.Binding.Bindings.Target;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// A one-way target binding that hands each value to a setter of the target.
    /// </summary>
    public class SetterTargetBinding<TTarget> : MvxTargetBinding where TTarget : class
    {
        private readonly Action<TTarget, object> _setter;

        public SetterTargetBinding(TTarget target, Action<TTarget, object> setter) : base(target)
        {
            _setter = setter;
        }

        public override Type TargetValueType => typeof(object);

        public override void SetValue(object value)
        {
            if (Target is TTarget target)
                _setter(target, value);
        }
    }
}
