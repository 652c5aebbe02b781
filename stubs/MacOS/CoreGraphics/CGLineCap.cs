// Stand-in for CoreGraphics (macOS host, not available here): line end style.
namespace CoreGraphics
{
	public enum CGLineCap
	{
		Butt, Round, Square,
	}
}
