// Stand-in for AppKit (macOS host, not available here): the edge of a rectangle a popover or picker is shown at.
namespace AppKit
{
	public enum NSRectEdge : ulong { MinXEdge = 0, MinYEdge = 1, MaxXEdge = 2, MaxYEdge = 3 }
}
