// Stand-in for CoreImage (macOS host, not available here): CIVignette, the vignette filter (radius and intensity inputs).
using System;
using Foundation;

namespace CoreImage
{
	public class CIVignette : CIFilter
	{
		public CIVignette() : base("CIVignette") { }

		public float Radius
		{
			get => (this[new NSString("inputRadius")] as NSNumber)?.FloatValue ?? 1;
			set => this[new NSString("inputRadius")] = NSNumber.FromFloat(value);
		}
	}
}
