/*
 * Routes the image loading library's logging calls into the shared Logger, writing debug and error
 * messages through the same Log call.
 */
using Wellevia.Shared;
using System;
using FFImageLoading.Helpers;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class CustomMiniLogger : IMiniLogger
    {
        public void Debug(string message)
        {
            Logger.Log(message);
        }

        public void Error(string errorMessage)
        {
            Logger.Log(errorMessage);
        }

        public void Error(string errorMessage, Exception ex)
        {
            // Message, exception message and stack trace go on separate lines of one log entry.
            Logger.Log($"{errorMessage}\n{ex.Message}\n{ex.StackTrace}");
        }
    }
}
