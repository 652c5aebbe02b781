// Stand-in for MvvmCross (not served): bases of the target bindings. The typed base converts the
// incoming value to the target's value type before SetValue(TValue).
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            // The target is held strongly until Dispose(true) clears it, whereas MvvmCross keeps
            // it in a WeakReference, so there a collected target reads as null.
            Target = target;
        }

        protected object Target { get; private set; }

        public abstract Type TargetValueType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);

        public virtual void SubscribeToEvents()
        {
        }

        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
                Target = null;
        }

        /// <summary>Makes the value fit the type: null gives the default, convertible values are converted (also to native ints and to number structs built from a double).</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (type == null || type == typeof(object))
                return value;
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (plain.IsEnum)
                    return value is string text ? Enum.Parse(plain, text, true) : Enum.ToObject(plain, value);
                if (plain == typeof(string))
                    return value.ToString();
                if (plain == typeof(IntPtr) && value is IConvertible)
                    return (IntPtr)System.Convert.ToInt64(value, System.Globalization.CultureInfo.CurrentCulture);
                if (!plain.IsPrimitive && value is IConvertible && plain.GetConstructor(new[] { typeof(double) }) is System.Reflection.ConstructorInfo fromDouble)
                    return fromDouble.Invoke(new object[] { System.Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture) });
                if (value is IConvertible)
                    return System.Convert.ChangeType(value, plain, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException || exception is ArgumentException)
            {
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target)
            : base(target)
        {
        }

        protected new TTarget Target => (TTarget)base.Target;

        public override Type TargetValueType => typeof(TValue);

        public override void SetValue(object value)
        {
            if (Target == null)
                return;
            SetValue((TValue)ConvertTo(value, typeof(TValue)));
        }

        protected abstract void SetValue(TValue value);
    }
}
