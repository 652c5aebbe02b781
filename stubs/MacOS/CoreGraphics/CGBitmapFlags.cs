// Stand-in for CoreGraphics (macOS host, not available here): the pixel layout of a bitmap.
using System;

namespace CoreGraphics
{
	[Flags]
	public enum CGBitmapFlags : uint
	{
		None = 0,
		PremultipliedLast = 1,
		PremultipliedFirst = 2,
		Last = 3,
		First = 4,
		NoneSkipLast = 5,
		NoneSkipFirst = 6,
		Only = 7,
	}
}
