// Stand-in for Foundation (macOS host, not available here): a location and length within a string or list.
namespace Foundation
{
	public struct NSRange
	{
		public nint Location;
		public nint Length;

		public NSRange(nint start, nint len)
		{
			Location = start;
			Length = len;
		}

		public static readonly nint NotFound = nint.MaxValue;

		public override string ToString() => $"[Location={Location}, Length={Length}]";
	}
}
