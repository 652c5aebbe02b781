using MvvmCross.Logging;

namespace Wellevia.Shared
{
    /// <summary>
    /// Writes plain messages to the app's log.
    /// </summary>
    public static class Logger
    {
        public static void Log(string message)
        {
            MvxLog.Instance.Info("{Message}", message);
        }
    }
}
