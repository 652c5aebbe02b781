// Stand-in for AppKit (macOS host, not available here): the edge of a rectangle a popover or picker is shown at.
namespace AppKit
{
	public enum NSRectEdge : ulong { MinYEdge = 1 }
}
