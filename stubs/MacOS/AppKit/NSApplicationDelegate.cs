// Stand-in for AppKit (macOS host, not available here): NSApplicationDelegate, the launch and lifecycle callbacks the NSApplication stand-in calls.
using Foundation;

namespace AppKit
{
	/// <summary>
	/// Only two replies exist in this stub; AppKit also has Later, which lets the application delay
	/// its answer to termination.
	/// </summary>
	public enum NSApplicationTerminateReply : ulong { Cancel = 0, Now = 1 }

	public class NSApplicationDelegate : NSObject
	{
		public NSApplicationDelegate() { }
		protected NSApplicationDelegate(NSObjectFlag t) : base(t) { }

		public virtual void WillFinishLaunching(NSNotification notification) { }
		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual void WillBecomeActive(NSNotification notification) { }
		public virtual void DidBecomeActive(NSNotification notification) { }
		public virtual void WillResignActive(NSNotification notification) { }
		public virtual void DidResignActive(NSNotification notification) { }
		public virtual void WillHide(NSNotification notification) { }
		public virtual void DidHide(NSNotification notification) { }
		public virtual void DidUnhide(NSNotification notification) { }
		public virtual void WillTerminate(NSNotification notification) { }
		public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
		public virtual void RegisteredForRemoteNotifications(NSApplication application, NSData deviceToken) { }
		public virtual void FailedToRegisterForRemoteNotifications(NSApplication application, NSError error) { }
	}
}
