// Stand-in for Foundation (macOS host, not available here): callbacks of the user notification center.
namespace Foundation
{
	public class NSUserNotificationCenterDelegate : NSObject
	{
		public virtual void DidActivateNotification(NSUserNotificationCenter center, NSUserNotification notification) { }
	}
}
