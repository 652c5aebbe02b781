// Stand-in for Foundation (macOS host, not available here): a user notification.
namespace Foundation
{
	public class NSUserNotification : NSObject
	{
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public string InformativeText { get; set; }
		public string Identifier { get; set; }
		public NSDictionary UserInfo { get; set; }
	}
}
