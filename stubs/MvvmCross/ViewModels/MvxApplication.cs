// Stand-in for MvvmCross (not served): the core application; its Initialize registers services in
// the current container.
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross.ViewModels
{
    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>The creatable types of the application's own assembly.</summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().GetTypeInfo().Assembly.CreatableTypes();
        }

        /// <summary>Registers the app start that the platform resolves and starts.</summary>
        protected void RegisterAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
        }

        /// <summary>One TType, constructed with injection when first resolved, serves TInterface.</summary>
        protected void RegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<TInterface, TType>();
        }

        /// <summary>One TType, constructed with injection when first resolved, serves itself.</summary>
        protected void RegisterSingleton<TType>() where TType : class
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<TType, TType>();
        }

        protected void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Mvx.IoCProvider.RegisterSingleton(constructor);
        }

        protected void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            Mvx.IoCProvider.RegisterSingleton(instance);
        }
    }
}
