// Stand-in for CoreVideo (macOS host, not available here): a display link; Start calls the output callback about 60 times a second on a background thread until Stop.
using System;
using System.Threading;

namespace CoreVideo
{
	public class CVDisplayLink : IDisposable
	{
		public delegate CVReturn DisplayLinkOutputCallback(CVDisplayLink displayLink, ref CVTimeStamp inNow, ref CVTimeStamp inOutputTime, CVOptionFlags flagsIn, ref CVOptionFlags flagsOut);

		const int FrameMilliseconds = 16;
		readonly object _gate = new object();
		DisplayLinkOutputCallback _callback;
		Timer _timer;

		public CVReturn SetOutputCallback(DisplayLinkOutputCallback callback)
		{
			_callback = callback;
			return CVReturn.Success;
		}

		public CVReturn Start()
		{
			lock (_gate) {
				if (_timer == null)
					_timer = new Timer(_ => Tick(), null, 0, FrameMilliseconds);
			}
			return CVReturn.Success;
		}

		public CVReturn Stop()
		{
			lock (_gate) {
				_timer?.Dispose();
				_timer = null;
			}
			return CVReturn.Success;
		}

		void Tick()
		{
			var now = new CVTimeStamp { HostTime = (ulong)DateTime.UtcNow.Ticks };
			var output = new CVTimeStamp { HostTime = now.HostTime + (ulong)TimeSpan.FromMilliseconds(FrameMilliseconds).Ticks };
			var flagsOut = CVOptionFlags.None;
			_callback?.Invoke(this, ref now, ref output, CVOptionFlags.None, ref flagsOut);
		}

		public void Dispose() => Stop();
	}
}
