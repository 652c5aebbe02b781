/*
 * Adds scoped registration to code that only holds an IMvxIoCProvider. Each method checks that the
 * provider is really a CustomIoCContainer and forwards to the matching registration method on it;
 * any other provider gets a NotSupportedException.
 */
using System;
using MvvmCross.IoC;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public static class CustomIoCContainerExtensions
    {
        public static void RegisterScoped<TInterface, TImplementation>(this IMvxIoCProvider provider)
            where TInterface : class
            where TImplementation : class, TInterface
        {
            // Scoped lifetimes exist only on CustomIoCContainer, so another IMvxIoCProvider cannot
            // honour the request.
            if (!(provider is CustomIoCContainer customIoCContainer))
                throw new NotSupportedException(@"This is not an instance of CustomIoCProvider");
            customIoCContainer.RegisterScoped<TInterface, TImplementation>();
        }

        public static void RegisterScoped<TInterface>(this IMvxIoCProvider provider, Func<TInterface> factory)
            where TInterface : class
        {
            if (!(provider is CustomIoCContainer customIoCContainer))
                throw new NotSupportedException(@"This is not an instance of CustomIoCProvider");
            // Forwards to the container method spelled RegisterSscoped, which makes one instance
            // per scope from the factory.
            customIoCContainer.RegisterSscoped<TInterface>(factory);
        }

        public static void RegisterScoped(this IMvxIoCProvider provider, Type typeOfTInterface, Func<object> factory)
        {
            if (!(provider is CustomIoCContainer customIoCContainer))
                throw new NotSupportedException(@"This is not an instance of CustomIoCProvider");
            customIoCContainer.RegisterScoped(typeOfTInterface, factory);
        }

        /// <summary>
        /// Assign a custom interface to the concrete type with scoped lifetime
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="typeOfTInterface"></param>
        /// <param name="targetType"></param>
        public static void RegisterScoped(this IMvxIoCProvider provider, Type typeOfTInterface, Type targetType)
        {
            if (!(provider is CustomIoCContainer customIoCContainer))
                throw new NotSupportedException(@"This is not an instance of CustomIoCProvider");
            // An open generic definition passed here is registered without an assignability check,
            // while a closed type that does not fit throws InvalidOperationException.
            customIoCContainer.RegisterScoped(typeOfTInterface, targetType);
        }
    }
}
