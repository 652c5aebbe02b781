// Stand-in for AppKit (macOS host, not available here): the clip view of a scroll view; scrolling moves its bounds origin over the document view.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSClipView : NSView
	{
		private NSView _documentView;

		public NSClipView() { }
		public NSClipView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSClipView(NSCoder coder) : base(coder) { }
		public NSClipView(CGRect frameRect) : base(frameRect) { }
		protected NSClipView(NSObjectFlag t) : base(t) { }

		public virtual NSView DocumentView {
			get => _documentView;
			set {
				_documentView?.RemoveFromSuperview();
				_documentView = value;
				if (value != null)
					AddSubview(value);
			}
		}
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSEdgeInsets ContentInsets { get; set; }

		/// <summary>Scrolls to <paramref name="newOrigin"/> and tells the enclosing scroll view.</summary>
		public virtual void ScrollToPoint(CGPoint newOrigin)
		{
			SetBoundsOrigin(newOrigin);
			(Superview as NSScrollView)?.ReflectScrolledClipView(this);
		}
	}
}
