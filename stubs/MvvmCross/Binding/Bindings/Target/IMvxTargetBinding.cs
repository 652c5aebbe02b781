// Stand-in for MvvmCross (not served): one bindable property (or event) of a view.
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetValueType { get; }

        MvxBindingMode DefaultMode { get; }

        /// <summary>Writes a value coming from the source into the target.</summary>
        void SetValue(object value);

        /// <summary>Starts listening for user changes (raised through ValueChanged).</summary>
        void SubscribeToEvents();

        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }
}
