// Stand-in for MvvmCross (not served): main-thread dispatcher. The host's main thread is the one
// whose SynchronizationContext is passed in (or current when the dispatcher is created); actions
// from other threads are posted to it. Without a context, actions run on the calling thread.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;

namespace MvvmCross.Base
{
    /// <summary>
    /// MvvmCross makes its base dispatcher abstract, and each platform supplies the real switch to
    /// the UI thread. This stub is concrete and does that switch with one SynchronizationContext,
    /// so which thread counts as main depends only on the context given to it or current at
    /// construction.
    /// </summary>
    public class MvxMainThreadDispatcher : MvxSingleton<IMvxMainThreadDispatcher>, IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext _context;
        private readonly int _mainThreadId;

        public MvxMainThreadDispatcher(SynchronizationContext context = null)
        {
            _context = context ?? SynchronizationContext.Current;
            _mainThreadId = Environment.CurrentManagedThreadId;
        }

        public virtual bool IsOnMainThread => _context == null
            ? Environment.CurrentManagedThreadId == _mainThreadId
            : SynchronizationContext.Current == _context;

        public virtual bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (_context == null || IsOnMainThread)
                Run(action, maskExceptions);
            else
                _context.Post(_ => Run(action, maskExceptions), null);
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            return ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);
        }

        public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            RequestMainThreadAction(async () =>
            {
                try
                {
                    await action().ConfigureAwait(true);
                    completion.TrySetResult(true);
                }
                catch (Exception exception)
                {
                    if (!maskExceptions)
                    {
                        completion.TrySetException(exception);
                        return;
                    }
                    MvxLog.Instance.ErrorException("Exception masked on the main thread", exception);
                    completion.TrySetResult(false);
                }
            }, false);
            return completion.Task;
        }

        private static void Run(Action action, bool maskExceptions)
        {
            if (!maskExceptions)
            {
                action();
                return;
            }
            try
            {
                action();
            }
            catch (Exception exception)
            {
                MvxLog.Instance.ErrorException("Exception masked on the main thread", exception);
            }
        }
    }
}
