// Stand-in for MvvmCross (not served): binds a public property of the target found by name. A
// target that raises an event named "<Property>Changed" reports user changes, which makes the
// property two-way.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo _property;
        private readonly EventInfo _changedEvent;
        private Delegate _handler;
        private bool _updatingTarget;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property)
            : base(target)
        {
            _property = property;
            _changedEvent = target.GetType().GetEvent(property.Name + "Changed", BindingFlags.Instance | BindingFlags.Public);
        }

        public override Type TargetValueType => _property.PropertyType;

        public override MvxBindingMode DefaultMode =>
            _changedEvent != null && _property.CanRead && _property.CanWrite ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            if (Target == null || !_property.CanWrite)
                return;
            _updatingTarget = true;
            try
            {
                _property.SetValue(Target, ConvertTo(value, _property.PropertyType));
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        public override void SubscribeToEvents()
        {
            if (_changedEvent == null || _handler != null || Target == null)
                return;
            _handler = MakeHandler(_changedEvent.EventHandlerType, this, nameof(OnTargetChanged));
            _changedEvent.AddEventHandler(Target, _handler);
        }

        private void OnTargetChanged()
        {
            if (_updatingTarget || Target == null || !_property.CanRead)
                return;
            FireValueChanged(_property.GetValue(Target));
        }

        /// <summary>A delegate of the event's type whose call ignores the arguments and runs the named method.</summary>
        internal static Delegate MakeHandler(Type handlerType, object receiver, string methodName)
        {
            var invoke = handlerType.GetMethod("Invoke");
            var parameters = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType, p.Name));
            var call = Expression.Call(Expression.Constant(receiver),
                receiver.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public));
            return Expression.Lambda(handlerType, call, parameters).Compile();
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _handler != null && Target != null)
                _changedEvent.RemoveEventHandler(Target, _handler);
            _handler = null;
            base.Dispose(isDisposing);
        }
    }
}
