// Stand-in for AVKit (macOS host, not available here): AVPlayerView, a view showing a player's video (nothing is drawn here).
using System;
using AppKit;
using AVFoundation;
using CoreGraphics;
using Foundation;

namespace AVKit
{
	public class AVPlayerView : NSView
	{
		public AVPlayerView() { }
		public AVPlayerView(CGRect frameRect) : base(frameRect) { }
		public AVPlayerView(IntPtr handle) : base(handle) { }
		public AVPlayerView(NSCoder coder) : base(coder) { }
		protected AVPlayerView(NSObjectFlag t) : base(t) { }

		public virtual AVPlayer Player { get; set; }
		public virtual AVPlayerViewControlsStyle ControlsStyle { get; set; } = AVPlayerViewControlsStyle.Default;
		public virtual NSView ContentOverlayView { get; } = new NSView { WantsLayer = true };
	}
}
