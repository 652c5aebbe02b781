// Stand-in for AppKit (macOS host, not available here): NSWindowDelegate, told of window events by the NSWindow stand-in.
using Foundation;

namespace AppKit
{
	public class NSWindowDelegate : NSObject
	{
		public virtual bool WindowShouldClose(NSObject sender) => true;
		public virtual void WillClose(NSNotification notification) { }
		public virtual void DidResize(NSNotification notification) { }
	}
}
