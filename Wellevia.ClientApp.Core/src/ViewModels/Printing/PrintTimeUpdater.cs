/*
 * Counts a remaining print time down by one minute per tick of a System.Timers.Timer, and calls a
 * given action after each step. The time and action come either from the constructor followed by
 * Start(), or from Start with arguments. Stop ends the ticking.
 */
using System;
using System.Timers;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class PrintTimeUpdater
    {
        private Timer _timer;

        private Action _onIntervalElapsedAction;

        public TimeSpan RemainedPrintTime { get; private set; }

        public bool IsPrintPaid { get; private set; }

        public string RemainedPrintTimeLabel => UpdateInterval.EquivalentLabel(RemainedPrintTime);

        private static TimeSpan UpdateInterval
        {
            get
            {
                return TimeSpan.FromMinutes(1);
            }
        }

        public PrintTimeUpdater()
        {
        }

        /// <summary>
        /// Keeps the starting time and the tick action for a later <see cref="Start()"/>.
        /// </summary>
        public PrintTimeUpdater(TimeSpan remainedPrintTime, Action onIntervalElapsedAction)
        {
            RemainedPrintTime = remainedPrintTime;
            _onIntervalElapsedAction = onIntervalElapsedAction;
        }

        /// <summary>
        /// Replaces the time without touching the timer, so the next tick subtracts from this
        /// value.
        /// </summary>
        public void UpdateRemainedTime(TimeSpan remainedPrintTime)
        {
            RemainedPrintTime = remainedPrintTime;
        }

        /// <summary>
        /// Starts counting down from the kept time with the kept tick action.
        /// </summary>
        public void Start()
        {
            Start(RemainedPrintTime, _onIntervalElapsedAction);
        }

        public void Start(TimeSpan remainedPrintTime, Action onIntervalElapsedAction)
        {
            RemainedPrintTime = remainedPrintTime;
            _onIntervalElapsedAction = onIntervalElapsedAction;

            // AutoReset keeps the timer firing every minute. Elapsed runs on a thread-pool thread,
            // so the action does too.
            _timer = new Timer(UpdateInterval.TotalMilliseconds);
            _timer.Elapsed += OnTimerElapsed;
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        public void Stop()
        {
            // Stop can be called before Start or more than once, because a null timer is skipped.
            if (_timer != null)
            {
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Stop();
            }

            _timer = null;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The time is not clamped: from 2:00 the ticks give 1:00, 0:00 and then -1:00, until
            // Stop is called.
            RemainedPrintTime -= UpdateInterval;
            _onIntervalElapsedAction();
        }
    }
}
