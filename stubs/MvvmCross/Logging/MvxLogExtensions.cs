// Stand-in for MvvmCross (not served): level helpers over IMvxLog.Log, in the forms the project calls.
// The message is a format or Serilog message template that the arguments fill.
using System;
using System.Diagnostics;

namespace MvvmCross.Logging
{
    /// <summary>
    /// None of these helpers checks IsLogLevelEnabled before calling Log, so level filtering is
    /// left to the log itself. A null log ends in a NullReferenceException here. The MvvmCross
    /// string helpers check the level first and skip the call when that level is off, and they
    /// throw ArgumentNullException for a null log.
    /// </summary>
    public static class MvxLogExtensions
    {
        public static void Trace(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Trace, () => message, null, args);
        }

        public static void Debug(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Debug, () => message, null, args);
        }

        public static void Info(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Info, () => message, null, args);
        }

        public static void Warn(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Warn, () => message, null, args);
        }

        public static void Error(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Error, () => message, null, args);
        }

        public static void Fatal(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Fatal, () => message, null, args);
        }

        public static void Trace(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Trace, () => message, exception, args);
        }

        public static void Info(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Info, () => message, exception, args);
        }

        public static void Warn(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Warn, () => message, exception, args);
        }

        public static void Error(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Error, () => message, exception, args);
        }

        public static void Fatal(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Fatal, () => message, exception, args);
        }

        /// <summary>Without a message, the exception's message is written.</summary>
        public static void Trace(this IMvxLog log, Exception exception, string message = null, params object[] args)
        {
            log.Log(MvxLogLevel.Trace, () => message ?? exception?.Message, exception, args);
        }

        /// <summary>Without a message, the exception's message is written.</summary>
        public static void Error(this IMvxLog log, Exception exception, string message = null, params object[] args)
        {
            log.Log(MvxLogLevel.Error, () => message ?? exception?.Message, exception, args);
        }

        /// <summary>Without a message, the exception's message is written.</summary>
        public static void Fatal(this IMvxLog log, Exception exception, string message = null, params object[] args)
        {
            log.Log(MvxLogLevel.Fatal, () => message ?? exception?.Message, exception, args);
        }

        public static void InfoException(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Info, () => message, exception, args);
        }

        public static void ErrorException(this IMvxLog log, string message, Exception exception, params object[] args)
        {
            log.Log(MvxLogLevel.Error, () => message, exception, args);
        }

        public static void DebugFormat(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Debug, () => message, null, args);
        }

        public static void InfoFormat(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Info, () => message, null, args);
        }

        public static void WarnFormat(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Warn, () => message, null, args);
        }

        public static void ErrorFormat(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Error, () => message, null, args);
        }

        /// <summary>A debug message that only debug builds of the caller write.</summary>
        [Conditional("DEBUG")]
        public static void DebugConditional(this IMvxLog log, string message, params object[] args)
        {
            log.Log(MvxLogLevel.Debug, () => message, null, args);
        }
    }
}
