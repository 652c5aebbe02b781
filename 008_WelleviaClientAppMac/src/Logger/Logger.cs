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
    }
}
