// Stand-in for AppKit (macOS host, not available here): a gesture recognizer; setting State to Began, Changed or Ended (recognized) sends its action, as a recognizing subclass does.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSGestureRecognizer : NSObject
	{
		private NSGestureRecognizerState _state;
		private readonly Action _action;

		public NSGestureRecognizer() { }
		public NSGestureRecognizer(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSGestureRecognizer(NSCoder coder) : this() { }
		public NSGestureRecognizer(Action action) : this() { _action = action; }

		public virtual NSView View { get; internal set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual NSGestureRecognizerDelegate Delegate { get; set; }

		/// <summary>The pointer location of the gesture in window coordinates (set by whoever drives the gesture).</summary>
		public CGPoint LocationInWindow { get; set; }
		public virtual CGPoint LocationInView(NSView view) => view == null ? LocationInWindow : view.ConvertPointFromView(LocationInWindow, null);

		public virtual NSGestureRecognizerState State {
			get => _state;
			set {
				if (value == NSGestureRecognizerState.Began && Delegate != null && !Delegate.ShouldBegin(this))
					value = NSGestureRecognizerState.Failed;
				_state = value;
				if (Enabled && (value == NSGestureRecognizerState.Began || value == NSGestureRecognizerState.Changed || value == NSGestureRecognizerState.Ended))
					OnAction();
			}
		}

		/// <summary>Sends the recognizer's action.</summary>
		protected virtual void OnAction() { _action?.Invoke(); }

		public virtual void Reset() { _state = NSGestureRecognizerState.Possible; }

		// The mouse events of the view (and its subviews) reach the recognizer first (NSApplication.SendEvent).
		public virtual void MouseDown(NSEvent mouseEvent) { }
		public virtual void MouseDragged(NSEvent mouseEvent) { }
		public virtual void MouseUp(NSEvent mouseEvent) { }
		public virtual void RightMouseDown(NSEvent mouseEvent) { }
		public virtual void OtherMouseDown(NSEvent mouseEvent) { }
	}
}
