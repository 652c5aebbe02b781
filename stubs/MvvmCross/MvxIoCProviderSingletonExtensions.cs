// Stand-in for MvvmCross (not served): the registered singleton of a type.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class MvxIoCProviderSingletonExtensions
    {
        /// <summary>The instance registered for T (throws when T is not registered).</summary>
        public static T GetSingleton<T>(this IMvxIoCProvider ioc) where T : class
        {
            return ioc.Resolve<T>();
        }
    }
}
