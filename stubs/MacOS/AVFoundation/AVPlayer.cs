// Stand-in for AVFoundation (macOS host, not available here): AVPlayer. No media engine here: it keeps the item's URL,
// rate and volume, and reports its play/pause state to key-value observers of timeControlStatus.
using System;
using Foundation;

namespace AVFoundation
{
	public class AVPlayer : NSObject
	{
		private const string TimeControlStatusKey = "timeControlStatus";
		private AVPlayerTimeControlStatus _timeControlStatus = AVPlayerTimeControlStatus.Paused;

		public AVPlayer() { }
		public AVPlayer(NSUrl url) { Url = url; }

		public NSUrl Url { get; }
		public float Volume { get; set; } = 1;
		public float Rate { get; private set; }

		[Export(TimeControlStatusKey)]
		public AVPlayerTimeControlStatus TimeControlStatus => _timeControlStatus;

		public void Play() => SetStatus(AVPlayerTimeControlStatus.Playing, 1);
		public void Pause() => SetStatus(AVPlayerTimeControlStatus.Paused, 0);

		private void SetStatus(AVPlayerTimeControlStatus status, float rate)
		{
			Rate = rate;
			if (_timeControlStatus == status)
				return;
			WillChangeValue(TimeControlStatusKey);
			_timeControlStatus = status;
			DidChangeValue(TimeControlStatusKey);
		}
	}
}
