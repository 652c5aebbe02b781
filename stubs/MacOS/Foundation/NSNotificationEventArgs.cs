// Stand-in for Foundation (macOS host, not available here): the event data of a notification observed through an event handler.
using System;

namespace Foundation
{
	public class NSNotificationEventArgs : EventArgs
	{
		public NSNotificationEventArgs(NSNotification notification) { Notification = notification; }

		public NSNotification Notification { get; }
	}
}
