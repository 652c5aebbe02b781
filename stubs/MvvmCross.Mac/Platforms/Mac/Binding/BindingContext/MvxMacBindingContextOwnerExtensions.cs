// Stand-in for MvvmCross's Mac platform (not served): binding sets for Mac views that import only
// this namespace (where MvvmCross.Binding.BindingContext is imported too, its CreateBindingSet,
// taking the view's own type, is the better match).
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Mac.Binding.BindingContext
{
    public static class MvxMacBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this IMvxBindingContextOwner view)
            where TTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>((TTarget)view);
        }

        /// <summary>A set whose bindings each name their source type in To.</summary>
        public static MvxFluentBindingDescriptionSet CreateBindingSet(this IMvxBindingContextOwner view)
        {
            return new MvxFluentBindingDescriptionSet(view);
        }
    }
}
