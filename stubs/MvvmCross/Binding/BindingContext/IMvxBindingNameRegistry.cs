// Stand-in for MvvmCross (not served): the property a view binds when a binding names none.
using System;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);

        /// <summary>The name registered for the type or its nearest base type.</summary>
        bool TryDefaultBindingNameFor(Type type, out string name);
    }
}
