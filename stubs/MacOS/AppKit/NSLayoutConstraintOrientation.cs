// Stand-in for AppKit (macOS host, not available here): the axis of content hugging and compression priorities.
namespace AppKit
{
	public enum NSLayoutConstraintOrientation : long { Horizontal = 0, Vertical = 1 }
}
