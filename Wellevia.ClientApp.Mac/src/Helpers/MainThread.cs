using System;
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers
{
    /// <summary>
    /// Work for the app's main thread.
    /// </summary>
    public static class MainThread
    {
        /// <summary>
        /// Runs the action on the main thread later, without waiting for it.
        /// </summary>
        public static void Post(Action action)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(action);
        }
    }
}
