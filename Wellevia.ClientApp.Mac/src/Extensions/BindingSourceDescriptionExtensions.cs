using System;
using MvvmCross.Binding.BindingContext;

namespace Wellevia.ClientApp.Mac.Extensions
{
    public static class BindingSourceDescriptionExtensions
    {
        /// <summary>
        /// A binding whose target reports its changes (a changed property is named) goes both
        /// ways.
        /// </summary>
        public static MvxFluentBindingDescription<TTarget, TSource> SourceDescribed<TTarget, TSource>(this MvxFluentBindingDescription<TTarget, TSource> description, Func<BindingSourceDescription, BindingSourceDescription> describe)
            where TTarget : class
        {
            var source = describe(new BindingSourceDescription());
            return source?.ChangedProperty != null ? description.TwoWay() : description;
        }
    }
}
