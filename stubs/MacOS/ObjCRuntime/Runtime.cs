// Stand-in for ObjCRuntime (macOS host, not available here): the bridge runtime; objects are managed already, so lookups go through NSObject.
using Foundation;

namespace ObjCRuntime
{
	public static class Runtime
	{
		public static T GetNSObject<T>(nint handle) where T : NSObject => NSObject.GetNSObject<T>(handle);

		public static NSObject GetNSObject(nint handle) => NSObject.GetNSObject(handle);
	}
}
