// Stand-in for ObjCRuntime (macOS host, not available here): a native exception raised by the runtime.
using System;

namespace ObjCRuntime
{
	public class ObjCException : Exception
	{
		public ObjCException(string message) : base(message) { }
	}
}
