// Stand-in for AppKit (macOS host, not available here): a pan (drag) gesture; the translation is set by whoever drives it.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSPanGestureRecognizer : NSGestureRecognizer
	{
		private readonly Action<NSPanGestureRecognizer> _handler;

		public NSPanGestureRecognizer() { }
		public NSPanGestureRecognizer(IntPtr handle) : base(handle) { }
		public NSPanGestureRecognizer(Action action) : base(action) { }
		public NSPanGestureRecognizer(Action<NSPanGestureRecognizer> action) { _handler = action; }

		public CGPoint Translation { get; set; }
		public virtual CGPoint TranslationInView(NSView view) => Translation;

		private CGPoint _start;

		public override void MouseDown(NSEvent mouseEvent) { _start = mouseEvent.LocationInWindow; Translation = new CGPoint(0, 0); }

		/// <summary>Dragging begins, then changes, the pan; the translation is measured from the mouse down.</summary>
		public override void MouseDragged(NSEvent mouseEvent)
		{
			LocationInWindow = mouseEvent.LocationInWindow;
			Translation = new CGPoint(LocationInWindow.X - _start.X, LocationInWindow.Y - _start.Y);
			State = State == NSGestureRecognizerState.Began || State == NSGestureRecognizerState.Changed ? NSGestureRecognizerState.Changed : NSGestureRecognizerState.Began;
		}

		public override void MouseUp(NSEvent mouseEvent)
		{
			if (State == NSGestureRecognizerState.Began || State == NSGestureRecognizerState.Changed)
				State = NSGestureRecognizerState.Ended;
			Reset();
		}

		protected override void OnAction()
		{
			base.OnAction();
			_handler?.Invoke(this);
		}
	}
}
