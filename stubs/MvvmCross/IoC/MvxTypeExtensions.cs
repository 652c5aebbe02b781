// Stand-in for MvvmCross (not served): the fluent registration of creatable types
// (CreatableTypes().EndingWith(..).AsInterfaces().RegisterAs..()).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;

namespace MvvmCross.IoC
{
    public static class MvxTypeExtensions
    {
        /// <summary>The non-abstract, non-generic classes of the assembly that have a public constructor.</summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            return assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters)
                .Where(t => t.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Length > 0);
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        /// <summary>Pairs each type with the interfaces it implements.</summary>
        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>
        /// Registers one lazily created instance of each implementation under all its service types.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var ioc = MvxSingleton<IMvxIoCProvider>.Instance;
            foreach (var pair in pairs)
            {
                var sync = new object();
                object instance = null;
                Func<object> shared = () =>
                {
                    lock (sync)
                        return instance ?? (instance = ioc.IoCConstruct(pair.ImplementationType));
                };
                foreach (var serviceType in pair.ServiceTypes)
                    ioc.RegisterSingleton(serviceType, shared);
            }
        }
    }
}
