// Stand-in for MvvmCross (not served): static access to the current IoC container.
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Logging;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>The current container (the last IMvxIoCProvider created).</summary>
        public static IMvxIoCProvider IoCProvider => MvxSingleton<IMvxIoCProvider>.Instance;

        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();

        public static IMvxLog Log => MvxLog.Instance;
    }
}
