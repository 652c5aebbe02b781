// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the animation ticker, signalled about 60 times a second on
// the main loop.
using System.Diagnostics;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
	public class MacTicker : Ticker
	{
		private readonly Stopwatch _clock = Stopwatch.StartNew();
		private Timer _timer;

		protected override void EnableTimer()
		{
			_timer?.Dispose();
			_timer = new Timer(_ => MacPlatformServices.RunOnMainLoop(() => SendSignals(_clock.ElapsedMilliseconds)), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			_timer?.Dispose();
			_timer = null;
		}
	}
}
