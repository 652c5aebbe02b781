// Stand-in for Foundation (macOS host, not available here): what a key-value observer is told.
using System;

namespace Foundation
{
	[Flags]
	public enum NSKeyValueObservingOptions : ulong
	{
		New = 1,
		Initial = 4,
	}
}
