// Stand-in for Foundation (macOS host, not available here): a block of bytes.
using System;
using System.IO;
using System.Text;

namespace Foundation
{
	public class NSData : NSObject
	{
		readonly byte[] _bytes;

		public NSData() : this(Array.Empty<byte>()) { }

		protected NSData(byte[] bytes) { _bytes = bytes ?? Array.Empty<byte>(); }

		public static NSData FromArray(byte[] buffer) => new NSData((byte[])buffer.Clone());

		public static NSData FromString(string s) => new NSData(Encoding.UTF8.GetBytes(s));

		public static NSData FromFile(string path) => File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;

		public static NSData FromStream(Stream stream)
		{
			using (var ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				return new NSData(ms.ToArray());
			}
		}

		public nuint Length => (nuint)_bytes.Length;

		public byte[] ToArray() => (byte[])_bytes.Clone();

		public Stream AsStream() => new MemoryStream(_bytes, false);

		/// <summary>
		/// auxiliaryFile is ignored, and failures throw from File.WriteAllBytes instead of giving
		/// false as the host does.
		/// </summary>
		public bool Save(string file, bool auxiliaryFile)
		{
			File.WriteAllBytes(file, _bytes);
			return true;
		}

		public bool Save(NSUrl url, bool auxiliaryFile) => Save(url.Path, auxiliaryFile);

		public override string ToString() => Encoding.UTF8.GetString(_bytes);
	}
}
