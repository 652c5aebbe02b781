// Stand-in for CoreGraphics (macOS host, not available here): CGImage, a bitmap of a given size.
using System;

namespace CoreGraphics
{
	public class CGImage : IDisposable
	{
		public CGImage(nint width, nint height)
		{
			Width = width;
			Height = height;
		}

		public nint Width { get; }
		public nint Height { get; }

		public void Dispose() { }
	}
}
