// Stand-in for CoreAnimation (macOS host, not available here): CAAnimationGroup, animations run together.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CAAnimationGroup : CAAnimation
	{
		public CAAnimationGroup() { }
		public CAAnimationGroup(IntPtr handle) : base(handle) { }
		protected CAAnimationGroup(NSObjectFlag t) : base(t) { }

		public virtual CAAnimation[] Animations { get; set; }
	}
}
