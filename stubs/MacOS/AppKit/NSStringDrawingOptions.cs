// Stand-in for AppKit (macOS host, not available here): how text is laid out when measured or drawn.
using System;

namespace AppKit
{
	[Flags]
	public enum NSStringDrawingOptions : ulong
	{
		UsesLineFragmentOrigin = 1,
		UsesFontLeading = 2,
		TruncatesLastVisibleLine = 32,
	}
}
