// Stand-in for MvvmCross (not served): default IoC container options.
using System;

namespace MvvmCross.IoC
{
    public class MvxIocOptions : IMvxIocOptions
    {
        public Type PropertyInjectorType { get; set; } = typeof(MvxPropertyInjector);
    }
}
