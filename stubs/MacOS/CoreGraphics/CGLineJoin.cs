// Stand-in for CoreGraphics (macOS host, not available here): line corner style.
namespace CoreGraphics
{
	public enum CGLineJoin
	{
		Miter, Round, Bevel,
	}
}
