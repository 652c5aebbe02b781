using System;
using MvvmCross.Logging;

namespace Wellevia.ClientApp.Mac.Logger
{
    public class Logger : IMvxLog
    {
        private readonly string _message;

        /// <summary>
        /// The message defaults to the empty string when no value is passed.
        /// </summary>
        public Logger(string message = "")
        {
            this._message = message;
        }

        /// <summary>
        /// Writes through Serilog's global logger, with the message as the source name.
        /// </summary>
        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            => new MvxSerilogLog(_message).Log(logLevel, messageFunc, exception, formatParameters);

        public bool IsLogLevelEnabled(MvxLogLevel logLevel)
            => new MvxSerilogLog(_message).IsLogLevelEnabled(logLevel);
    }
}
