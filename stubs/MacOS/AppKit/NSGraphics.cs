// Stand-in for AppKit (macOS host, not available here): the AppKit drawing functions; nothing is drawn.
using CoreGraphics;

namespace AppKit
{
	public static class NSGraphics
	{
		public static void RectFill(CGRect rect) { }
	}
}
