/*
 * A marker attribute that can go on most kinds of code element. Its two public flags, AllMembers
 * and Conditional, are the only data it carries. The class has no logic, and its constructor is
 * empty.
 */
#pragma warning disable

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Event |
                    AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Method |
                    AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor)]
    internal sealed class PreserveAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreserveAttribute()
        {
        }

        public bool AllMembers;
        public bool Conditional;
    }
}
