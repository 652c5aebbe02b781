// Stand-in for CoreGraphics (macOS host, not available here): bytes from a file or a buffer.
using System;
using System.IO;

namespace CoreGraphics
{
	public class CGDataProvider : IDisposable
	{
		readonly Func<byte[]> _read;
		byte[] _bytes;

		public CGDataProvider(string file) { _read = () => File.ReadAllBytes(file); }

		public CGDataProvider(byte[] buffer) : this(buffer, 0, buffer.Length) { }

		public CGDataProvider(byte[] buffer, int offset, int count)
		{
			_bytes = new byte[count];
			Array.Copy(buffer, offset, _bytes, 0, count);
		}

		public CGDataProvider(IntPtr data, int size, bool freeHandle = false)
		{
			_bytes = new byte[size];
			System.Runtime.InteropServices.Marshal.Copy(data, _bytes, 0, size);
		}

		/// <summary>The provider's bytes (a file is read on first use).</summary>
		public byte[] CopyData() => _bytes ??= _read();

		public void Dispose() { }
	}
}
