// Stand-in for MvvmCross (not served): target binding lookup. Walking the target's type from the
// most derived class up, the first of these wins: a factory registered for that class and name,
// a public property of that name declared there (not an override), an event of that name declared there (bound to a
// command). Interfaces registered with a factory are tried last.
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Base;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTargetBindingFactoryRegistry : MvxSingleton<IMvxTargetBindingFactoryRegistry>, IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> _factories =
            new Dictionary<(Type, string), Func<object, IMvxTargetBinding>>();

        public void RegisterCustomBindingFactory<TTarget>(string name, Func<TTarget, IMvxTargetBinding> factory) where TTarget : class
        {
            lock (_factories)
                _factories[(typeof(TTarget), name)] = target => factory((TTarget)target);
        }

        public bool TryCreateBinding(object target, string name, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(name))
                return false;
            const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var factory = Find(type, name);
                if (factory != null)
                {
                    binding = factory(target);
                    return binding != null;
                }
                var property = type.GetProperty(name, declared);
                if (property != null && property.GetIndexParameters().Length == 0 && !IsOverride(property))
                {
                    binding = new MvxPropertyInfoTargetBinding(target, property);
                    return true;
                }
                var targetEvent = type.GetEvent(name, declared);
                if (targetEvent != null)
                {
                    binding = new MvxEventCommandTargetBinding(target, targetEvent);
                    return true;
                }
            }
            foreach (var contract in target.GetType().GetInterfaces())
            {
                var factory = Find(contract, name);
                if (factory != null)
                {
                    binding = factory(target);
                    return binding != null;
                }
            }
            return false;
        }

        /// <summary>An override is the base's property: the base's registrations still apply to it.</summary>
        private static bool IsOverride(PropertyInfo property)
        {
            var accessor = property.GetMethod ?? property.SetMethod;
            return accessor != null && accessor.GetBaseDefinition().DeclaringType != accessor.DeclaringType;
        }

        private Func<object, IMvxTargetBinding> Find(Type type, string name)
        {
            lock (_factories)
            {
                if (_factories.TryGetValue((type, name), out var factory))
                    return factory;
                if (type.IsGenericType && _factories.TryGetValue((type.GetGenericTypeDefinition(), name), out factory))
                    return factory;
                return null;
            }
        }
    }
}
