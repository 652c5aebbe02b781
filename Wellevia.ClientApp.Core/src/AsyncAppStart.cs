/*
 * Runs a subclass's asynchronous start routine at most once until it is reset, and exposes the
 * outcome as StartTask. Start is async void, so failures of RunStartAsync are kept in StartTask
 * rather than thrown to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core
{
    /// <summary>
    /// This class provides an async start before a normal ViewModels.
    /// </summary>
    public abstract class AsyncAppStart : IMvxAppStart
    {
        private readonly IMvxApplication _application;
        private TaskCompletionSource<bool> _startCompletionSource;
        private int _started;

        protected abstract Task RunStartAsync(object hint = null);

        public AsyncAppStart(IMvxApplication application)
        {
            _application = application;
        }

        public async void Start(object hint = null)
        {
            if (IsStarted) return;

            // Only the caller that flips the flag from 0 to 1 runs the start; a second concurrent
            // Start sees 1 and returns.
            if (Interlocked.Exchange(ref _started, 1) == 0)
            {
                _startCompletionSource = new TaskCompletionSource<bool>();
                try
                {
                    await RunStartAsync(hint);
                    _startCompletionSource.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    _startCompletionSource.TrySetException(ex);
                }
            }
        }

        /// <summary>
        /// Null until the first Start has begun.
        /// </summary>
        public Task StartTask => _startCompletionSource?.Task;

        public bool IsStarted => _started == 1;

        /// <summary>
        /// Clears only the flag. The next Start then builds a new completion source, and the old
        /// StartTask keeps its finished result.
        /// </summary>
        public void ResetStart()
        {
            Interlocked.Exchange(ref _started, 0);
        }
    }
}
