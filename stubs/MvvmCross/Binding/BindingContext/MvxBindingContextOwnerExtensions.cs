// Stand-in for MvvmCross (not served): binding helpers on any view that owns a binding context.
using System;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
        }

        /// <summary>Describes a single binding of a view; its Apply creates it.</summary>
        public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this IMvxBindingContextOwner owner, TTarget target)
            where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget>(owner, target);
        }

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action)
        {
            owner.BindingContext.DelayBind(action);
        }

        public static void ClearAllBindings(this IMvxBindingContextOwner owner)
        {
            owner.BindingContext?.ClearAllBindings();
        }
    }
}
