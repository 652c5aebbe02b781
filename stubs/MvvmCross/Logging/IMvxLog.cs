// Stand-in for MvvmCross (not served): a named log; the level helpers are in MvxLogExtensions.
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        /// <summary>Writes the message (a format or message template filled with the parameters).</summary>
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

        bool IsLogLevelEnabled(MvxLogLevel logLevel);
    }
}
