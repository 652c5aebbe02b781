// Stand-in for CoreGraphics (macOS host, not available here): image scaling quality.
namespace CoreGraphics
{
	public enum CGInterpolationQuality
	{
		Default, None, Low, High, Medium,
	}
}
