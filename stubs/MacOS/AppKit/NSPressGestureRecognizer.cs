// Stand-in for AppKit (macOS host, not available here): a press-and-hold gesture.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSPressGestureRecognizer : NSGestureRecognizer
	{
		private readonly Action<NSPressGestureRecognizer> _handler;

		public NSPressGestureRecognizer() { }
		public NSPressGestureRecognizer(IntPtr handle) : base(handle) { }
		public NSPressGestureRecognizer(Action action) : base(action) { }
		public NSPressGestureRecognizer(Action<NSPressGestureRecognizer> action) { _handler = action; }

		protected override void OnAction()
		{
			base.OnAction();
			_handler?.Invoke(this);
		}
	}
}
