// Stand-in for AppKit (macOS host, not available here): a click gesture.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSClickGestureRecognizer : NSGestureRecognizer
	{
		private readonly Action<NSClickGestureRecognizer> _handler;

		public NSClickGestureRecognizer() { }
		public NSClickGestureRecognizer(IntPtr handle) : base(handle) { }
		public NSClickGestureRecognizer(Action action) : base(action) { }
		public NSClickGestureRecognizer(Action<NSClickGestureRecognizer> action) { _handler = action; }

		public virtual nint NumberOfClicksRequired { get; set; } = 1;

		private nint _clicks;

		/// <summary>A mouse up after the required number of clicks recognizes the click.</summary>
		public override void MouseUp(NSEvent mouseEvent)
		{
			_clicks = Math.Max(_clicks + 1, mouseEvent.ClickCount);
			if (_clicks < NumberOfClicksRequired)
				return;
			_clicks = 0;
			LocationInWindow = mouseEvent.LocationInWindow;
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
