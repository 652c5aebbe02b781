// Stand-in for SkiaSharp.Views.Mac (not served): conversions of Skia colours and images to AppKit / CoreGraphics ones.
using AppKit;
using CoreGraphics;

namespace SkiaSharp.Views.Mac
{
	public static class Extensions
	{
		public static NSColor ToNSColor(this SKColor color)
		{
			return NSColor.FromRgba(color.Red, color.Green, color.Blue, color.Alpha);
		}

		/// <summary>A CoreGraphics image of the Skia image's size (the host's images hold no pixels here).</summary>
		public static CGImage ToCGImage(this SKImage image)
		{
			return new CGImage(image.Width, image.Height);
		}

		public static NSImage ToNSImage(this SKImage image)
		{
			return new NSImage(image.ToCGImage(), new CGSize(image.Width, image.Height));
		}
	}
}
