// Stand-in for AppKit (macOS host, not available here): a shadow's colour, offset and blur; nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSShadow : NSObject
	{
		public virtual NSColor ShadowColor { get; set; }
		public virtual CGSize ShadowOffset { get; set; }
		public virtual nfloat ShadowBlurRadius { get; set; }
		public virtual void Set() { }
	}
}
