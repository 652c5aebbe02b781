/*
 * Base class for Scheduler, sharing its CancellationTokenSource through a protected field. Reset
 * starts the callback with the current token, and Cancel swaps in a fresh source after cancelling.
 * Dispose cancels and disposes the source, then sets it to null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Utils
{
    public class Timer : IDisposable
    {
        protected CancellationTokenSource _cts;
        protected Task _workerTask;

        private Task _waitTask = null;

        public void Reset(int msDelay, Func<CancellationToken, Task> invokeSearchApi)
        {
            // Throws NullReferenceException once Dispose has set _cts to null.
            var cancellationToken = _cts.Token;

            _waitTask = Task.WhenAll(invokeSearchApi(cancellationToken), Task.Delay(msDelay));
        }


        public void Dispose()
        {
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;
        }

        /// <summary>
        /// Cancels the pending call and readies a fresh token for the next Reset.
        /// </summary>
        internal void Cancel()
        {
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
        }
    }
}
