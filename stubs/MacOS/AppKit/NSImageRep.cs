// Stand-in for AppKit (macOS host, not available here): one representation of an image, of the image's size; drawing does nothing.
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSImageRep : NSObject
	{
		public virtual CGSize Size { get; set; }
		public virtual bool Draw() => true;
		public virtual bool Draw(CGRect rect) => true;
	}
}
