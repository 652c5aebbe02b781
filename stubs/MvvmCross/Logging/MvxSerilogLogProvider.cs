// Stand-in for MvvmCross (not served): log provider whose logs write through Serilog.
using System;
using Serilog;

namespace MvvmCross.Logging
{
    public class MvxSerilogLogProvider : IMvxLogProvider
    {
        private readonly ILogger _logger;

        /// <param name="logger">Logger to write to; null writes to Serilog's Log.Logger of the moment.</param>
        public MvxSerilogLogProvider(ILogger logger = null)
        {
            _logger = logger;
        }

        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T));

        public IMvxLog GetLogFor(Type type) => GetLogFor(type?.FullName);

        public IMvxLog GetLogFor(string name) => new MvxSerilogLog(name, _logger);
    }
}
