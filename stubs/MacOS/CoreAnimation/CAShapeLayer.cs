// Stand-in for CoreAnimation (macOS host, not available here): CAShapeLayer, a layer drawing a path.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CAShapeLayer : CALayer
	{
		public static readonly NSString CapButt = new NSString("butt");
		public static readonly NSString CapRound = new NSString("round");

		public CAShapeLayer() { }
		public CAShapeLayer(IntPtr handle) : base(handle) { }
		protected CAShapeLayer(NSObjectFlag t) : base(t) { }

		public virtual CGPath Path { get; set; }
		/// <summary>
		/// Null by default in this stub; Core Animation's default fill is opaque black.
		/// </summary>
		public virtual CGColor FillColor { get; set; }
		public virtual CGColor StrokeColor { get; set; }
		public virtual nfloat LineWidth { get; set; } = 1;
		public virtual NSString LineCap { get; set; } = CapButt;
		public virtual nfloat StrokeEnd { get; set; } = 1;
	}
}
