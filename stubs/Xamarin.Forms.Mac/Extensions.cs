// Stand-in for Xamarin.Forms.Platform.MacOS (not served): conversions between Xamarin.Forms values and AppKit /
// CoreGraphics ones.
using System;
using AppKit;
using CoreGraphics;

namespace Xamarin.Forms.Platform.MacOS
{
	public static class Extensions
	{
		public static NSColor ToNSColor(this Color color)
		{
			return NSColor.FromDeviceRgba((nfloat)color.R, (nfloat)color.G, (nfloat)color.B, (nfloat)color.A);
		}

		public static CGColor ToCGColor(this Color color)
		{
			return new CGColor(color.R, color.G, color.B, color.A);
		}

		public static Color ToColor(this NSColor color)
		{
			return new Color(color.RedComponent, color.GreenComponent, color.BlueComponent, color.AlphaComponent);
		}

		/// <summary>The named font at the font's size, else the system font (bold when the font is bold).</summary>
		public static NSFont ToNSFont(this Font font)
		{
			var size = (nfloat)(font.FontSize > 0 ? font.FontSize : Device.GetNamedSize(font.NamedSize, typeof(Label)));
			var named = string.IsNullOrEmpty(font.FontFamily) ? null : NSFont.FromFontName(font.FontFamily, size);
			if (named != null)
				return named;
			return (font.FontAttributes & FontAttributes.Bold) != 0 ? NSFont.BoldSystemFontOfSize(size) : NSFont.SystemFontOfSize(size);
		}

		public static Point ToPoint(this CGPoint point)
		{
			return new Point(point.X, point.Y);
		}

		public static Rectangle ToRectangle(this CGRect rect)
		{
			return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}
	}
}
