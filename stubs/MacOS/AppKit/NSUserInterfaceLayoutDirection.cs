// Stand-in for AppKit (macOS host, not available here): the writing direction of a view.
namespace AppKit
{
	public enum NSUserInterfaceLayoutDirection : long { LeftToRight = 0, RightToLeft = 1 }
}
