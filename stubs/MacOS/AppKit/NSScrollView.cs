// Stand-in for AppKit (macOS host, not available here): NSScrollView holds a clip view with the document view; scrolling moves the clip view's bounds.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSScrollElasticity : long { Automatic = 0, None = 1, Allowed = 2 }

	public class NSScrollView : NSView
	{
		private NSClipView _contentView;

		public NSScrollView() { }
		public NSScrollView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSScrollView(NSCoder coder) : base(coder) { }
		public NSScrollView(CGRect frameRect) : base(frameRect) { }
		protected NSScrollView(NSObjectFlag t) : base(t) { }

		public virtual NSClipView ContentView {
			get {
				if (_contentView == null)
					ContentView = new NSClipView(new CGRect(0, 0, Frame.Width, Frame.Height));
				return _contentView;
			}
			set {
				_contentView?.RemoveFromSuperview();
				_contentView = value;
				if (value != null)
					AddSubview(value);
			}
		}
		public virtual NSView DocumentView { get => ContentView.DocumentView; set => ContentView.DocumentView = value; }
		public override CGRect Frame {
			get => base.Frame;
			set {
				base.Frame = value;
				if (_contentView != null)
					_contentView.Frame = new CGRect(0, 0, value.Width, value.Height);
			}
		}
		public virtual NSColor BackgroundColor { get => ContentView.BackgroundColor; set => ContentView.BackgroundColor = value; }
		public virtual bool DrawsBackground { get => ContentView.DrawsBackground; set => ContentView.DrawsBackground = value; }
		public virtual NSEdgeInsets ContentInsets { get => ContentView.ContentInsets; set => ContentView.ContentInsets = value; }
		public virtual NSEdgeInsets ScrollerInsets { get; set; }
		public virtual bool AutohidesScrollers { get; set; }
		public virtual NSScrollElasticity VerticalScrollElasticity { get; set; }
		public virtual NSScrollElasticity HorizontalScrollElasticity { get; set; }
		/// <summary>
		/// Magnification is only stored in this stub; in AppKit, setting it scales the document
		/// view.
		/// </summary>
		public virtual nfloat Magnification { get; set; } = 1;
		/// <summary>True while a live (user) scroll is in progress; the stand-in has none.</summary>
		public bool LiveScrolling { get; protected set; }

		/// <summary>Called when the clip view scrolled.</summary>
		public virtual void ReflectScrolledClipView(NSClipView cView) { }

		/// <summary>Scrolls by the event's deltas (clamped to the document).</summary>
		public override void ScrollWheel(NSEvent theEvent)
		{
			var clip = ContentView;
			var document = clip.DocumentView;
			if (document == null)
				return;
			var maxX = Math.Max(0, (double)(document.Frame.Width - clip.Bounds.Width));
			var maxY = Math.Max(0, (double)(document.Frame.Height - clip.Bounds.Height));
			var x = Math.Min(maxX, Math.Max(0, (double)(clip.Bounds.X - theEvent.ScrollingDeltaX)));
			var y = Math.Min(maxY, Math.Max(0, (double)(clip.Bounds.Y - theEvent.ScrollingDeltaY)));
			// This stub always stops at the document's edges, whatever the elasticity properties
			// say. AppKit lets the content bounce past an edge when elasticity allows it.
			clip.ScrollToPoint(new CGPoint(x, y));
		}
	}
}
