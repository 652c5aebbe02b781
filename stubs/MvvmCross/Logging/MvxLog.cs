// Stand-in for MvvmCross (not served): the framework's general log.
using MvvmCross.Base;
using MvvmCross.IoC;

namespace MvvmCross.Logging
{
    public static class MvxLog
    {
        private static IMvxLog _instance;

        /// <summary>
        /// The "Mvx" log of the registered IMvxLogProvider; a Serilog-backed log while none is
        /// registered. Can be replaced.
        /// </summary>
        public static IMvxLog Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                var ioc = MvxSingleton<IMvxIoCProvider>.Instance;
                if (ioc != null && ioc.TryResolve(out IMvxLogProvider provider))
                    return _instance = provider.GetLogFor("Mvx");
                return new MvxSerilogLog("Mvx");
            }
            set => _instance = value;
        }
    }
}
