// Stand-in for MvvmCross (not served): log levels, mapped onto Serilog's.
namespace MvvmCross.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
