// Stand-in for CoreGraphics (macOS host, not available here): how colours are mapped between spaces.
namespace CoreGraphics
{
	public enum CGColorRenderingIntent
	{
		Default, AbsoluteColorimetric, RelativeColorimetric, Perceptual, Saturation,
	}
}
