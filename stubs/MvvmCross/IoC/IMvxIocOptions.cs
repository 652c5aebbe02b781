// Stand-in for MvvmCross (not served): options of an IoC container.
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIocOptions
    {
        /// <summary>Type of the IMvxPropertyInjector the container creates (public parameterless constructor).</summary>
        Type PropertyInjectorType { get; }
    }
}
