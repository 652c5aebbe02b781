// Stand-in for MvvmCross (not served): a binding whose source object can be replaced.
using System;

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }
}
