/*
 * Debounces work. Each Schedule call bumps a per-instance counter and starts a background task
 * that waits msDelay in twenty slices. The task runs the callback only if no later call has bumped
 * the counter in the meantime. Between slices it checks the token created in the constructor and
 * throws OperationCanceledException once that token is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Utils
{
    public class Scheduler : Timer
    {
        /// <summary>
        /// Static, so every Scheduler instance locks on the same object, even though each instance
        /// has its own counter.
        /// </summary>
        private static object _syncRoot = new object();

        private int _current = 0;

        public CancellationToken CancellationToken { get; }

        private readonly Action _action;

        public Scheduler()
        {
            _cts = new CancellationTokenSource();
            CancellationToken = _cts.Token;
        }

        /// <summary>
        /// Binds one action, so Schedule(msDelay) runs it after the delay.
        /// </summary>
        public Scheduler(Action action) : this()
        {
            _action = action;
        }

        public void Schedule(int msDelay)
        {
            Schedule(0, msDelay, ct => Task.Run(_action, ct));
        }

        public void Schedule(int requestToken, int msDelay, Func<CancellationToken, Task> invokeSearchApi)
        {
            object syncRoot = _syncRoot;
            lock (_syncRoot)
            {
                // Wraps at 1024, so 1023 becomes 0. Each task compares its captured value with
                // _current to tell whether a newer call came in.
                var copytoken = _current = (_current + 1) % 1024;

                Task.Run(async () =>
                {
                    var returnHandle = false;

                    // With no delay, a call already superseded by the time its task starts is
                    // dropped at once.
                    if (copytoken != _current && (msDelay <= 0 || syncRoot == null))
                    {
                        returnHandle = true;
                    }

                    if (msDelay > 0 && !returnHandle)
                    {
                        var clock = 0;
                        while (clock++ < 20)
                        {
                            lock (syncRoot)
                            {
                                if (CancellationToken.IsCancellationRequested)
                                {
                                    throw new OperationCanceledException();
                                }
                            }
                            // Integer division: msDelay 300 gives 15 ms slices, and any msDelay
                            // under 20 gives 0 ms slices.
                            await Task.Delay(msDelay / 20);
                        }

                        lock (syncRoot)
                        {
                            // For example, with msDelay 300 and calls at 0 and 100 ms, the first
                            // task wakes to find _current moved from 1 to 2 and returns, so only
                            // the second callback runs, near 400 ms.
                            if (copytoken != _current)
                            {
                                returnHandle = true;
                            }
                        }
                    }

                    if (returnHandle)
                    {
                        return;
                    }

                    try
                    {
                        var t = invokeSearchApi(CancellationToken);
                        // Reset invokes invokeSearchApi a second time with the current _cts token
                        // and keeps that task, joined with an msDelay wait, in the base class.
                        Reset(msDelay, invokeSearchApi);
                        await t;
                    }
                    catch (Exception e)
                    {

                        throw;
                    }
                });
            }
        }
    }
}
