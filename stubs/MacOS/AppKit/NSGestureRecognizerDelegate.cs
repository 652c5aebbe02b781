// Stand-in for AppKit (macOS host, not available here): the delegate a gesture recognizer asks before it begins.
using Foundation;

namespace AppKit
{
	public class NSGestureRecognizerDelegate : NSObject
	{
		public virtual bool ShouldBegin(NSGestureRecognizer gestureRecognizer) => true;
	}
}
