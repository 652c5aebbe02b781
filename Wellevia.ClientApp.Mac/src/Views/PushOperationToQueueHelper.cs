using System;
using System.Threading.Tasks;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Runs the operations of the controls' clicks one after another, so a second click waits for
    /// the first one's work; a failing operation is logged by its name.
    /// </summary>
    public static class PushOperationToQueueHelper
    {
        private static Task _last = Task.CompletedTask;

        public static void ActionProtectorHandler(Func<Task> operation, string name)
        {
            _last = _last.ContinueWith(async _ =>
            {
                try
                {
                    await operation();
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "{Operation} failed", name);
                }
            }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current).Unwrap();
        }
    }
}
