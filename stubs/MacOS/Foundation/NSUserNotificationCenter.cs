// Stand-in for Foundation (macOS host, not available here): the user notification center; delivered notifications are kept in a list (nothing is shown).
using System.Collections.Generic;

namespace Foundation
{
	public class NSUserNotificationCenter : NSObject
	{
		readonly List<NSUserNotification> _delivered = new List<NSUserNotification>();

		public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter();

		public NSUserNotificationCenterDelegate Delegate { get; set; }
	}
}
