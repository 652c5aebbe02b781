// Stand-in for MvvmCross (not served): the IoC container interface, as the project calls it and
// as its own CustomIoCContainer implements it.
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;

        bool CanResolve(Type type);

        T Resolve<T>() where T : class;

        object Resolve(Type type);

        bool TryResolve<T>(out T resolved) where T : class;

        bool TryResolve(Type type, out object resolved);

        /// <summary>Creates an instance of the type, resolving its constructor parameters.</summary>
        object IoCConstruct(Type type);

        void RegisterType<TInterface, TToConstruct>() where TInterface : class where TToConstruct : class, TInterface;

        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;

        void RegisterType(Type t, Func<object> constructor);

        void RegisterType(Type interfaceType, Type constructType);

        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;

        void RegisterSingleton(Type interfaceType, object theObject);

        /// <summary>Registers a singleton that the constructor creates on the first resolve.</summary>
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;

        void RegisterSingleton(Type interfaceType, Func<object> theConstructor);

        void CallbackWhenRegistered<T>(Action action);

        void CallbackWhenRegistered(Type type, Action action);
    }
}
