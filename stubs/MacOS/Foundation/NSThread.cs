// Stand-in for Foundation (macOS host, not available here): NSThread, whether code runs on the main thread (the thread
// of the main run loop).
namespace Foundation
{
	public class NSThread : NSObject
	{
		public static bool IsMain => NSRunLoop.IsMainThread;
	}
}
