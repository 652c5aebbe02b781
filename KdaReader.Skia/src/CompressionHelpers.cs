using System;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace KdaReader.Skia;

/// <summary>
/// Decodes the compressed points of a page: each point is kept as its offset from the point read
/// before it, two signed 16-bit little-endian values (x, then y) of PointSizeInBytes.
/// </summary>
internal class CompressionHelpers
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public CompressionHelpers()
	{
	}

	/// <summary>
	/// The point at offset in data, added to the last point. Example: last point (100, 50) and the
	/// bytes 0A 00 FB FF give (110, 45).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static SKPoint DecodePoint(byte[] data, int offset, SKPoint lastPoint)
	{
		var dx = BinaryPrimitives.ReadInt16LittleEndian(data.AsSpan(offset));
		var dy = BinaryPrimitives.ReadInt16LittleEndian(data.AsSpan(offset + KdaFormatMetadata.PointSizeInBytes / 2));
		return new SKPoint(lastPoint.X + dx, lastPoint.Y + dy);
	}
}
