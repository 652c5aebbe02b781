// Stand-in for Foundation (macOS host, not available here): a posted notification.
namespace Foundation
{
	public class NSNotification : NSObject
	{
		public NSNotification(NSString name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public static NSNotification FromName(string name, NSObject obj = null, NSDictionary userInfo = null) =>
			new NSNotification(new NSString(name), obj, userInfo);

		public string Name { get; }

		public NSObject Object { get; }

		public NSDictionary UserInfo { get; }
	}
}
