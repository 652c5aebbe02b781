using Foundation;
using ObjCRuntime;
namespace Wellevia.MacOSUtils {
	/// <summary>
	/// The second argument, true, marks this as a wrapper for an existing native class named
	/// WindowCaptureBlocker.
	/// </summary>
	[Register("WindowCaptureBlocker",true)]
	public class WindowCaptureBlocker : NSObject {
	}
}
