// Stand-in for AppKit (macOS host, not available here): the orientation of a stack view.
namespace AppKit
{
	public enum NSUserInterfaceLayoutOrientation : long { Horizontal = 0, Vertical = 1 }
}
