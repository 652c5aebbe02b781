// Stand-in for MvvmCross (not served): finds how to bind a named property of a view.
using System;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        /// <summary>Binds <paramref name="name"/> on targets of type TTarget (and derived) through the factory.</summary>
        void RegisterCustomBindingFactory<TTarget>(string name, Func<TTarget, IMvxTargetBinding> factory) where TTarget : class;

        bool TryCreateBinding(object target, string name, out IMvxTargetBinding binding);
    }
}
