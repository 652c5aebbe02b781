// Stand-in for AppKit (macOS host, not available here): NSResponder, the base of views, view controllers, windows and the application; event handlers do nothing unless overridden.
using System;
using Foundation;

namespace AppKit
{
	public class NSResponder : NSObject
	{
		public NSResponder() { }
		public NSResponder(IntPtr handle) : base(handle) { }
		public NSResponder(NSCoder coder) : this() { }
		protected NSResponder(NSObjectFlag t) : base(t) { }

		public virtual NSResponder NextResponder { get; set; }
		/// <summary>Called after the stand-in's nib loading filled the outlets.</summary>
		public virtual void AwakeFromNib() { }
		public virtual bool BecomeFirstResponder() => true;
		public virtual bool ResignFirstResponder() => true;

		public virtual void MouseDown(NSEvent theEvent) { NextResponder?.MouseDown(theEvent); }
		public virtual void MouseUp(NSEvent theEvent) { NextResponder?.MouseUp(theEvent); }
		public virtual void MouseDragged(NSEvent theEvent) { NextResponder?.MouseDragged(theEvent); }
		public virtual void MouseEntered(NSEvent theEvent) { }
		public virtual void MouseExited(NSEvent theEvent) { }
		public virtual void RightMouseDown(NSEvent theEvent) { NextResponder?.RightMouseDown(theEvent); }
		public virtual void OtherMouseDown(NSEvent theEvent) { NextResponder?.OtherMouseDown(theEvent); }
		public virtual void ScrollWheel(NSEvent theEvent) { NextResponder?.ScrollWheel(theEvent); }
		public virtual void KeyDown(NSEvent theEvent) { NextResponder?.KeyDown(theEvent); }
		public virtual void KeyUp(NSEvent theEvent) { NextResponder?.KeyUp(theEvent); }
	}
}
