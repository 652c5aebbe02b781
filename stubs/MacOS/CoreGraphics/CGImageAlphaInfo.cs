// Stand-in for CoreGraphics (macOS host, not available here): where a bitmap keeps its alpha.
namespace CoreGraphics
{
	public enum CGImageAlphaInfo : uint
	{
		None, PremultipliedLast, PremultipliedFirst, Last, First, NoneSkipLast, NoneSkipFirst, Only,
	}
}
