// Stand-in for AppKit (macOS host, not available here): NSBox keeps its type, colours and content view.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSBoxType : ulong { NSBoxCustom = 4, Custom = 4 }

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
		public virtual string Title { get; set; } = string.Empty;
		public virtual NSFont TitleFont { get; set; }
		public virtual NSColor FillColor { get; set; } = NSColor.Clear;
		/// <summary>The box's colour: its fill.</summary>
		public virtual NSColor BoxColor { get => FillColor; set => FillColor = value; }
		public virtual NSColor BorderColor { get; set; } = NSColor.Black;
		public virtual nfloat BorderWidth { get; set; } = 1;
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool Transparent { get; set; }

		public virtual NSView ContentView {
			get {
				if (_contentView == null)
					ContentView = new NSView(new CGRect(0, 0, Frame.Width, Frame.Height));
				return _contentView;
			}
			// The new view is added with its frame unchanged in this stub, whereas AppKit resizes
			// a new content view to fit the box's content area.
			set {
				_contentView?.RemoveFromSuperview();
				_contentView = value;
				if (value != null)
					AddSubview(value);
			}
		}
	}
}
