// Stand-in for MvvmCross's Mac platform (not served): a value property of a control that the user
// edits (a text field's StringValue, a slider's value, a button's State...): written from the
// source, and reported back each time the control raises its change event (two-way).
using System;
using System.Reflection;
using AppKit;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Platforms.Mac.Binding.Target
{
    public class MvxNSControlValueTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo _property;
        private readonly EventInfo _changedEvent;
        private readonly EventHandler _handler;
        private bool _updating;

        /// <param name="propertyName">The value property, e.g. "StringValue".</param>
        /// <param name="changedEventName">The event raised when the user changed it, e.g. "Changed" or "Activated".</param>
        public MvxNSControlValueTargetBinding(NSView control, string propertyName, string changedEventName)
            : base(control)
        {
            _property = control.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public)
                ?? throw new ArgumentException($"{control.GetType().Name} has no property {propertyName}");
            // An override of the setter alone has no getter of its own: read through the base declaration (the setter still dispatches to the override).
            for (var type = _property.DeclaringType.BaseType; !_property.CanRead && type != null; type = type.BaseType)
                _property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) ?? _property;
            _changedEvent = control.GetType().GetEvent(changedEventName, BindingFlags.Instance | BindingFlags.Public);
            _handler = OnChanged;
        }

        public override Type TargetValueType => _property.PropertyType;

        public override MvxBindingMode DefaultMode => _changedEvent != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            if (Target == null)
                return;
            _updating = true;
            try
            {
                _property.SetValue(Target, ConvertTo(value, _property.PropertyType));
            }
            finally
            {
                _updating = false;
            }
        }

        public override void SubscribeToEvents()
        {
            if (_changedEvent != null && Target != null)
                _changedEvent.AddEventHandler(Target, _handler);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (!_updating && Target != null)
                FireValueChanged(_property.GetValue(Target));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _changedEvent != null && Target != null)
                _changedEvent.RemoveEventHandler(Target, _handler);
            base.Dispose(isDisposing);
        }
    }
}
