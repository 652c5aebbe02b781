namespace Wellevia.ClientApp.Core.Constants
{
    /// <summary>
    /// Tags put in front of log messages, so the entries of one area can be found together.
    /// </summary>
    public static class LoggingConstants
    {
        public const string ScoreSessionException = "ScoreSessionException";
        public const string Message = "Message";
        public const string SignalR = "SignalR";
    }
}
