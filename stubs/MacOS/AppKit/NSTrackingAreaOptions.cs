// Stand-in for AppKit (macOS host, not available here): what a tracking area reports and when.
using System;

namespace AppKit
{
	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 0x01, MouseMoved = 0x02, CursorUpdate = 0x04, ActiveWhenFirstResponder = 0x10, ActiveInKeyWindow = 0x20,
		ActiveInActiveApp = 0x40, ActiveAlways = 0x80, AssumeInside = 0x100, InVisibleRect = 0x200, EnabledDuringMouseDrag = 0x400,
		FastMouseTracking = 0x1000000
	}
}
