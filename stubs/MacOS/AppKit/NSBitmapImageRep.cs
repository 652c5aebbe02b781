// Stand-in for AppKit (macOS host, not available here): a bitmap representation of the image's pixel size; the CoreGraphics stand-in draws no pixels, so it holds none to encode.
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSBitmapImageRep : NSImageRep
	{
		public static readonly NSString CompressionFactor = new NSString("NSImageCompressionFactor");

		public NSBitmapImageRep() { }
		public NSBitmapImageRep(CGImage cgImage)
		{
			CGImage = cgImage;
			Size = new CGSize(cgImage.Width, cgImage.Height);
		}

		public CGImage CGImage { get; }

		/// <summary>The bitmap in the given file format: no pixels exist here, so the data is empty.</summary>
		public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties) => new NSData();
	}

	public enum NSBitmapImageFileType : ulong { Jpeg = 3, Png = 4 }
}
