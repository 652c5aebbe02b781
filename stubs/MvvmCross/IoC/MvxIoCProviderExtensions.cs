// Stand-in for MvvmCross (not served): registration helpers over any IMvxIoCProvider.
using System;

namespace MvvmCross.IoC
{
    public static class MvxIoCProviderExtensions
    {
        /// <summary>Registers a singleton of TType, constructed with injection on the first resolve.</summary>
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
        {
            ioc.RegisterSingleton<TInterface>(() => (TInterface)ioc.IoCConstruct(typeof(TType)));
        }

        public static void LazyConstructAndRegisterSingleton<TInterface>(this IMvxIoCProvider ioc, Func<TInterface> constructor)
            where TInterface : class
        {
            ioc.RegisterSingleton(constructor);
        }

        public static void LazyConstructAndRegisterSingleton(this IMvxIoCProvider ioc, Type interfaceType, Type type)
        {
            ioc.RegisterSingleton(interfaceType, () => ioc.IoCConstruct(type));
        }

        /// <summary>Calls the action with the resolved T once T is registered (at once if it already is).</summary>
        public static void CallbackWhenRegistered<T>(this IMvxIoCProvider ioc, Action<T> action)
            where T : class
        {
            ioc.CallbackWhenRegistered<T>(() => action(ioc.Resolve<T>()));
        }
    }
}
