// Stand-in for AppKit (macOS host, not available here): a pinch (magnification) gesture; the magnification is set by whoever drives it.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSMagnificationGestureRecognizer : NSGestureRecognizer
	{
		private readonly Action<NSMagnificationGestureRecognizer> _handler;

		public NSMagnificationGestureRecognizer() { }
		public NSMagnificationGestureRecognizer(IntPtr handle) : base(handle) { }
		public NSMagnificationGestureRecognizer(Action action) : base(action) { }
		public NSMagnificationGestureRecognizer(Action<NSMagnificationGestureRecognizer> action) { _handler = action; }

		public virtual nfloat Magnification { get; set; }

		protected override void OnAction()
		{
			base.OnAction();
			_handler?.Invoke(this);
		}
	}
}
