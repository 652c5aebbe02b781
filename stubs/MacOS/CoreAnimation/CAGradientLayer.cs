// Stand-in for CoreAnimation (macOS host, not available here): CAGradientLayer, a layer filled with a colour gradient.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CAGradientLayer : CALayer
	{
		public CAGradientLayer() { }
		public CAGradientLayer(IntPtr handle) : base(handle) { }
		protected CAGradientLayer(NSObjectFlag t) : base(t) { }

		public virtual CGColor[] Colors { get; set; }
		public virtual NSNumber[] Locations { get; set; }
		public virtual CGPoint StartPoint { get; set; } = new CGPoint(0.5, 0);
		public virtual CGPoint EndPoint { get; set; } = new CGPoint(0.5, 1);
	}
}
