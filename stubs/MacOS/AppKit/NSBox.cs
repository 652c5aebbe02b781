// Stand-in for AppKit (macOS host, not available here): NSBox keeps its type, colours and content view.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSBoxType : ulong { NSBoxPrimary = 0, NSBoxSeparator = 2, NSBoxCustom = 4, Primary = 0, Separator = 2, Custom = 4 }
	public enum NSBorderType : ulong { NoBorder = 0, LineBorder = 1, BezelBorder = 2, GrooveBorder = 3 }
	public enum NSTitlePosition : ulong { NoTitle = 0, AboveTop = 1, AtTop = 2, BelowTop = 3, AboveBottom = 4, AtBottom = 5, BelowBottom = 6 }

	public class NSBox : NSView
	{
		private NSView _contentView;

		public NSBox() { }
		public NSBox(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSBox(NSCoder coder) : base(coder) { }
		public NSBox(CGRect frameRect) : base(frameRect) { }
		protected NSBox(NSObjectFlag t) : base(t) { }

		public virtual NSBoxType BoxType { get; set; }
		public virtual NSBorderType BorderType { get; set; } = NSBorderType.LineBorder;
		public virtual NSTitlePosition TitlePosition { get; set; } = NSTitlePosition.AtTop;
		public virtual string Title { get; set; } = string.Empty;
		public virtual NSFont TitleFont { get; set; }
		public virtual NSColor FillColor { get; set; } = NSColor.Clear;
		public virtual NSColor BorderColor { get; set; } = NSColor.Black;
		public virtual nfloat BorderWidth { get; set; } = 1;
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool Transparent { get; set; }
		public virtual CGSize ContentViewMargins { get; set; }

		public virtual NSView ContentView {
			get {
				if (_contentView == null)
					ContentView = new NSView(new CGRect(0, 0, Frame.Width, Frame.Height));
				return _contentView;
			}
			set {
				_contentView?.RemoveFromSuperview();
				_contentView = value;
				if (value != null)
					AddSubview(value);
			}
		}
	}
}
