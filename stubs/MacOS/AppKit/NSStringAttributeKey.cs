// Stand-in for AppKit (macOS host, not available here): the attribute names of attributed strings.
using Foundation;

namespace AppKit
{
	public static class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString("NSFont");
		public static NSString ParagraphStyle { get; } = new NSString("NSParagraphStyle");
		public static NSString ForegroundColor { get; } = new NSString("NSColor");
		public static NSString BackgroundColor { get; } = new NSString("NSBackgroundColor");
		public static NSString UnderlineStyle { get; } = new NSString("NSUnderline");
		public static NSString UnderlineColor { get; } = new NSString("NSUnderlineColor");
		public static NSString StrokeColor { get; } = new NSString("NSStrokeColor");
		public static NSString StrokeWidth { get; } = new NSString("NSStrokeWidth");
		public static NSString KerningAdjustment { get; } = new NSString("NSKern");
		public static NSString Link { get; } = new NSString("NSLink");
		public static NSString ToolTip { get; } = new NSString("NSToolTip");
	}
}
