/*
 * Holds timer-like state: a lock object and a CancellationTokenSource for each instance, a Period
 * and DueTime that only the class itself can set, and TimerAction and Stopped callbacks that
 * callers can replace.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Utils
{
    public class PclTimer
    {
        private readonly object _lockObject = new object();
        private CancellationTokenSource _cancellationTokenSource;

        public PclTimer(Action timeSpanned, TimeSpan period)
        {
        }

        public PclTimer(Action timeSpanned, TimeSpan period, TimeSpan dueTime)
        {
        }

        /// <summary>
        /// Get-only, so only a constructor can assign it.
        /// </summary>
        public bool IsRunning { get; }

        public TimeSpan Period { get; private set; }

        public TimeSpan DueTime { get; private set; }

        public Action TimerAction { get; set; }

        public Action Stopped { get; set; }

        public void Stop()
        {
        }

        private async Task ResetTimerAsync()
        {
        }

        private async Task StartAsync(TimeSpan delayTime, CancellationToken cancelationToken)
        {
        }
    }
}
