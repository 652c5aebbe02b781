// Stand-in for Foundation (macOS host, not available here): a timer that fires on the main run loop.
using System;
using System.Threading;

namespace Foundation
{
	public class NSTimer : NSObject
	{
		readonly Action<NSTimer> _action;
		Timer _timer;

		NSTimer(double seconds, bool repeats, Action<NSTimer> action)
		{
			TimeInterval = seconds;
			Repeats = repeats;
			_action = action;
		}

		public double TimeInterval { get; }

		public bool Repeats { get; }

		public bool IsValid { get; private set; } = true;

		public static NSTimer CreateTimer(double seconds, Action<NSTimer> action) => new NSTimer(seconds, false, action);

		public static NSTimer CreateTimer(TimeSpan when, Action<NSTimer> action) => CreateTimer(when.TotalSeconds, action);

		internal void Schedule(NSRunLoop loop)
		{
			var period = TimeSpan.FromSeconds(Math.Max(TimeInterval, 0.0001));
			_timer = new Timer(_ =>
			{
				if (!IsValid)
					return;
				if (!Repeats)
					IsValid = false;
				// When the loop is not running, this stub runs the action right away on a
				// thread-pool thread, whereas Foundation fires a timer only on its run loop's
				// thread.
				if (loop.IsRunning)
					loop.Post(() => _action(this));
				else
					_action(this);
			}, null, period, Repeats ? period : Timeout.InfiniteTimeSpan);
		}

		public void Invalidate()
		{
			IsValid = false;
			_timer?.Dispose();
			_timer = null;
		}

		protected override void Dispose(bool disposing)
		{
			Invalidate();
			base.Dispose(disposing);
		}
	}
}
