// Stand-in for CoreAnimation (macOS host, not available here): CAMediaTimingFunction, the easing curve of an animation.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CAMediaTimingFunction : NSObject
	{
		public static readonly NSString EaseOut = new NSString("easeOut");
		public static readonly NSString Default = new NSString("default");

		private readonly float[] _controlPoints;

		public CAMediaTimingFunction(float c1x, float c1y, float c2x, float c2y)
		{
			_controlPoints = new[] { c1x, c1y, c2x, c2y };
		}

		public static CAMediaTimingFunction FromControlPoints(float c1x, float c1y, float c2x, float c2y) =>
			new CAMediaTimingFunction(c1x, c1y, c2x, c2y);

		/// <summary>The named curves with their standard control points.</summary>
		public static CAMediaTimingFunction FromName(NSString name)
		{
			switch (name?.ToString())
			{
				case "easeIn": return new CAMediaTimingFunction(0.42f, 0, 1, 1);
				case "easeOut": return new CAMediaTimingFunction(0, 0, 0.58f, 1);
				case "easeInEaseOut": return new CAMediaTimingFunction(0.42f, 0, 0.58f, 1);
				case "default": return new CAMediaTimingFunction(0.25f, 0.1f, 0.25f, 1);
				default: return new CAMediaTimingFunction(0, 0, 1, 1);
			}
		}
	}
}
