// Stand-in for AppKit (macOS host, not available here): the print settings; one shared instance, no printer behind it.
using Foundation;

namespace AppKit
{
	public class NSPrintInfo : NSObject
	{
		public static NSPrintInfo SharedPrintInfo { get; set; } = new NSPrintInfo();
	}
}
