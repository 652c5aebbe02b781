// Stand-in for Foundation (macOS host, not available here): the user notification center; nothing is shown.

namespace Foundation
{
	public class NSUserNotificationCenter : NSObject
	{
		public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter();

		public NSUserNotificationCenterDelegate Delegate { get; set; }
	}
}
