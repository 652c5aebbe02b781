// Stand-in for CoreAnimation (macOS host, not available here): CABasicAnimation, a key path animated from one value to another.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CABasicAnimation : CAAnimation
	{
		public CABasicAnimation() { }
		public CABasicAnimation(IntPtr handle) : base(handle) { }
		protected CABasicAnimation(NSObjectFlag t) : base(t) { }

		public static CABasicAnimation FromKeyPath(string path) => new CABasicAnimation { KeyPath = path };

		public virtual string KeyPath { get; set; }
		public virtual NSObject From { get; set; }
		public virtual NSObject To { get; set; }
		public virtual NSObject By { get; set; }

		public void SetFrom(NSObject value) => From = value;
		public void SetTo(NSObject value) => To = value;
	}
}
