// Stand-in for Foundation (macOS host, not available here): an autorelease pool; memory is the garbage collector's here, so it only marks a scope.
namespace Foundation
{
	public class NSAutoreleasePool : NSObject
	{
	}
}
