// Stand-in for Foundation (macOS host, not available here): the user notification center; delivered notifications are kept in a list (nothing is shown).
using System.Collections.Generic;

namespace Foundation
{
	public class NSUserNotificationCenter : NSObject
	{
		readonly List<NSUserNotification> _delivered = new List<NSUserNotification>();

		public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter();

		public NSUserNotificationCenterDelegate Delegate { get; set; }

		public NSUserNotification[] DeliveredNotifications
		{
			get { lock (_delivered) return _delivered.ToArray(); }
		}

		public void DeliverNotification(NSUserNotification notification)
		{
			lock (_delivered)
				_delivered.Add(notification);
			notification.Presented = Delegate?.ShouldPresentNotification(this, notification) ?? false;
			Delegate?.DidDeliverNotification(this, notification);
		}

		public void RemoveDeliveredNotification(NSUserNotification notification)
		{
			lock (_delivered)
				_delivered.Remove(notification);
		}

		public void RemoveAllDeliveredNotifications()
		{
			lock (_delivered)
				_delivered.Clear();
		}
	}
}
