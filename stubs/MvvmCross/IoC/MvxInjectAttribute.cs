// Stand-in for MvvmCross (not served): marks a property that the property injector fills.
using System;

namespace MvvmCross.IoC
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MvxInjectAttribute : Attribute
    {
    }
}
