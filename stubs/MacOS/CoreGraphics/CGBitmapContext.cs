// Stand-in for CoreGraphics (macOS host, not available here): a context over a bitmap of a given size; draws nothing.
namespace CoreGraphics
{
	public class CGBitmapContext : CGContext
	{
		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace,
			CGBitmapFlags bitmapInfo)
		{
			Width = width;
			Height = height;
			BitsPerComponent = bitsPerComponent;
			BytesPerRow = bytesPerRow;
			ColorSpace = colorSpace;
			BitmapInfo = bitmapInfo;
		}

		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace,
			CGImageAlphaInfo bitmapInfo) : this(data, width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags)bitmapInfo) { }

		public nint Width { get; }
		public nint Height { get; }
		public nint BitsPerComponent { get; }
		public nint BytesPerRow { get; }
		public CGColorSpace ColorSpace { get; }
		public CGBitmapFlags BitmapInfo { get; }

		/// <summary>An image of the context's size.</summary>
		public CGImage ToImage() => new CGImage(Width, Height);
	}
}
