// Stand-in for MvvmCross (not served): an IMvxLog that writes through Serilog. Without a logger of
// its own it writes to Serilog's Log.Logger as it is at the time of the call.
using System;
using Serilog;
using Serilog.Events;

namespace MvvmCross.Logging
{
    public class MvxSerilogLog : IMvxLog
    {
        private readonly string _name;
        private readonly ILogger _logger;

        public MvxSerilogLog(string name, ILogger logger = null)
        {
            _name = name;
            _logger = logger;
        }

        private ILogger Logger
        {
            get
            {
                var logger = _logger ?? Serilog.Log.Logger;
                return string.IsNullOrEmpty(_name) ? logger : logger.ForContext("SourceContext", _name);
            }
        }

        public bool IsLogLevelEnabled(MvxLogLevel logLevel)
        {
            return (_logger ?? Serilog.Log.Logger).IsEnabled(ToSerilog(logLevel));
        }

        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
        {
            if (messageFunc == null)
                return IsLogLevelEnabled(logLevel);
            if (!IsLogLevelEnabled(logLevel))
                return false;
            Logger.Write(ToSerilog(logLevel), exception, messageFunc(), formatParameters ?? Array.Empty<object>());
            return true;
        }

        private static LogEventLevel ToSerilog(MvxLogLevel level)
        {
            switch (level)
            {
                case MvxLogLevel.Trace: return LogEventLevel.Verbose;
                case MvxLogLevel.Debug: return LogEventLevel.Debug;
                case MvxLogLevel.Info: return LogEventLevel.Information;
                case MvxLogLevel.Warn: return LogEventLevel.Warning;
                case MvxLogLevel.Error: return LogEventLevel.Error;
                default: return LogEventLevel.Fatal;
            }
        }
    }
}
