// Stand-in for CoreGraphics (macOS host, not available here): a colour space.
using System;

namespace CoreGraphics
{
	public class CGColorSpace : IDisposable
	{
		CGColorSpace(string name, int components)
		{
			Name = name;
			Components = components;
		}

		public string Name { get; }

		public nint Components { get; }

		public static CGColorSpace CreateDeviceRGB() => new CGColorSpace("kCGColorSpaceDeviceRGB", 3);

		public void Dispose() { }
	}
}
