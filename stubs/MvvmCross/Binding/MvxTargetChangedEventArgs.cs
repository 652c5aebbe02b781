// Stand-in for MvvmCross (not served): the new value of a binding target that the user changed.
using System;

namespace MvvmCross.Binding
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
