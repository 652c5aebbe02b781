// Stand-in for MvvmCross (not served): named target properties for fluent binding descriptions.
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Binding
{
    public static class MvxFluentBindingDescriptionExtensions
    {
        /// <summary>Binds the target's Hidden property.</summary>
        public static MvxFluentBindingDescription<TTarget, TSource> BindHidden<TTarget, TSource>(this MvxFluentBindingDescription<TTarget, TSource> description)
            where TTarget : class
        {
            return description.For("Hidden");
        }
    }
}
