// Stand-in for MvvmCross (not served): collects the binding descriptions of a view against a view
// model type (or, untyped, against the source type each To names); Apply (or Dispose, at the end of
// a using block) creates all the bindings in the view's binding context.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IDisposable
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<System.Action> _applies = new List<System.Action>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        /// <summary>Describes a binding of the owning view itself.</summary>
        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind()
        {
            return Bind(_owner);
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(_owner, childTarget);
            _applies.Add(description.Apply);
            return description;
        }

        public void Apply()
        {
            foreach (var apply in _applies)
                apply();
            _applies.Clear();
        }

        public void Dispose()
        {
            Apply();
        }
    }

    public class MvxFluentBindingDescriptionSet : IDisposable
    {
        private readonly IMvxBindingContextOwner _owner;
        private readonly List<Action> _applies = new List<Action>();

        public MvxFluentBindingDescriptionSet(IMvxBindingContextOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget>(_owner, childTarget);
            _applies.Add(description.Apply);
            return description;
        }

        public void Apply()
        {
            foreach (var apply in _applies)
                apply();
            _applies.Clear();
        }

        public void Dispose()
        {
            Apply();
        }
    }
}
