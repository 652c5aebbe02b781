using System;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Logger
{
    public class LogProvider : IMvxLogProvider
    {
        /// <summary>
        /// Both arguments are accepted here but are not used by the constructor body.
        /// </summary>
        public LogProvider(IAppVersion appVersion, PlatformSettings platformSettings)
        {
        }

        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T));

        public IMvxLog GetLogFor(Type type) => GetLogFor(type?.FullName);

        /// <summary>
        /// Each log writes through Serilog's global logger under the given name.
        /// </summary>
        public IMvxLog GetLogFor(string name) => new MvxSerilogLog(name);
    }
}
