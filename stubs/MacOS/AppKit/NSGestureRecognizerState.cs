// Stand-in for AppKit (macOS host, not available here): the state of a gesture recognizer.
namespace AppKit
{
	public enum NSGestureRecognizerState : long { Possible = 0, Began = 1, Changed = 2, Ended = 3, Cancelled = 4, Failed = 5 }
}
