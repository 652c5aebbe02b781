// Stand-in for AppKit (macOS host, not available here): one screen of a fixed headless size, changeable through its properties.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSScreen : NSObject
	{
		private static readonly NSScreen _main = new NSScreen { Frame = new CGRect(0, 0, 1920, 1080), VisibleFrame = new CGRect(0, 0, 1920, 1055) };

		public static NSScreen MainScreen => _main;

		public virtual CGRect Frame { get; set; }
		public virtual CGRect VisibleFrame { get; set; }
		public virtual nfloat BackingScaleFactor { get; set; } = 2;
	}
}
