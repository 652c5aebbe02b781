// Stand-in for CoreAnimation (macOS host, not available here): CAAnimation, timing settings of an animation (nothing animates).
using System;
using Foundation;

namespace CoreAnimation
{
	public class CAAnimation : NSObject
	{
		public CAAnimation() { }
		public CAAnimation(IntPtr handle) : base(handle) { }
		protected CAAnimation(NSObjectFlag t) : base(t) { }

		public virtual double Duration { get; set; }
		public virtual double BeginTime { get; set; }
		public virtual float RepeatCount { get; set; }
		public virtual float Speed { get; set; } = 1;
		public virtual bool AutoReverses { get; set; }
		public virtual string FillMode { get; set; } = CAFillMode.Removed;
		public virtual bool RemovedOnCompletion { get; set; } = true;
		public virtual CAMediaTimingFunction TimingFunction { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
	}
}
