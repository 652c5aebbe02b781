// Stand-in for AppKit (macOS host, not available here): the cell of a button (a window's default button cell).
using System;
using Foundation;

namespace AppKit
{
	public class NSButtonCell : NSCell
	{
		public NSButtonCell() { }
		public NSButtonCell(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSButtonCell(NSCoder coder) : base(coder) { }
	}
}
