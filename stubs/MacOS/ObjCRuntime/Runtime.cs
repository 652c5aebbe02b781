// Stand-in for ObjCRuntime (macOS host, not available here): the bridge runtime; objects are managed already, so lookups go through NSObject.
using System;
using Foundation;

namespace ObjCRuntime
{
	public static class Runtime
	{
		public static T GetNSObject<T>(nint handle) where T : NSObject => NSObject.GetNSObject<T>(handle);

		public static NSObject GetNSObject(nint handle) => NSObject.GetNSObject(handle);

		public static event EventHandler<MarshalManagedExceptionEventArgs> MarshalManagedException;

		public static event EventHandler<MarshalObjectiveCExceptionEventArgs> MarshalObjectiveCException;
	}

	public class MarshalManagedExceptionEventArgs : EventArgs
	{
		public Exception Exception { get; set; }
	}

	public class MarshalObjectiveCExceptionEventArgs : EventArgs
	{
		public Exception Exception { get; set; }
	}
}
