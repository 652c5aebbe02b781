using AppKit;
using Foundation;
using ObjCRuntime;
namespace Wellevia.MacOSUtils {
	/// <summary>
	/// The second argument, true, marks this as a wrapper for an existing native class named
	/// </summary>
	[Register("WindowCaptureBlocker",true)]
	public class WindowCaptureBlocker : NSObject {
		/// <summary>
		/// The native class keeps the window out of captures; on this host (the macOS stand-in) the
		/// plain body takes the window's sharing away.
		/// </summary>
		[Export ("blockCaptureForWindow:")]
		public static void BlockCapture (NSWindow window)
		{
			if (window != null)
				window.SharingType = NSWindowSharingType.None;
		}

		/// <summary>
		/// The window can be captured again (read only, as windows are by default).
		/// </summary>
		[Export ("allowCaptureForWindow:")]
		public static void AllowCapture (NSWindow window)
		{
			if (window != null)
				window.SharingType = NSWindowSharingType.ReadOnly;
		}
	}
}
