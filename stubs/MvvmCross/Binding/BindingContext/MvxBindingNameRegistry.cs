// Stand-in for MvvmCross (not served): default binding names by view type.
using System;
using System.Collections.Generic;
using MvvmCross.Base;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxBindingNameRegistry : MvxSingleton<IMvxBindingNameRegistry>, IMvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name)
        {
            lock (_names)
                _names[type] = name;
        }

        public bool TryDefaultBindingNameFor(Type type, out string name)
        {
            lock (_names)
            {
                for (var current = type; current != null; current = current.BaseType)
                {
                    if (_names.TryGetValue(current, out name))
                        return true;
                    if (current.IsGenericType && _names.TryGetValue(current.GetGenericTypeDefinition(), out name))
                        return true;
                }
                foreach (var contract in type.GetInterfaces())
                {
                    if (_names.TryGetValue(contract, out name))
                        return true;
                }
            }
            name = null;
            return false;
        }
    }
}
