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
		AlphaInfoMask = 31,
		FloatComponents = 256,
		ByteOrderDefault = 0,
		ByteOrder16Little = 4096,
		ByteOrder32Little = 8192,
		ByteOrder16Big = 12288,
		ByteOrder32Big = 16384,
	}
}
