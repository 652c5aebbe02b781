// Stand-in for MvvmCross (not served): marks a bound property that is set to null when the
// bindings are cleared.
using System;

namespace MvvmCross.Binding.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}
