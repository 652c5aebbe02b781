using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace KdaReader.Skia;

public class Picture
{
	/// <summary>
	/// Cursor state shared across path reads: the position, the source reader and the most recent
	/// point.
	/// </summary>
	private sealed class PathReadState
	{
		public int currentIndex;

		public BinaryReader reader;

		public SKPoint lastPoint;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PathReadState()
		{
		}
	}

	/// <summary>
	/// Backing fields for the format version, the pixel size and the decoded paths.
	/// </summary>
	private byte version;

	private int width;

	private int height;

	private List<SKPath> pathList;

	/// <summary>
	/// The colour of each path, at the path's index in pathList.
	/// </summary>
	private List<SKColor> colorList;

	public byte Version
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return version;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			version = value;
		}
	}

	public int Width
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return width;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			width = value;
		}
	}

	public int Height
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return height;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			height = value;
		}
	}

	public List<SKPath> PathList
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return pathList;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			pathList = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Picture()
	{
	}

	/// <summary>
	/// Fills each path in its colour, with the picture's origin at (x, y) of the canvas.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Render(SKCanvas canvas, float x, float y)
	{
		using var paint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true };
		canvas.Save();
		canvas.Translate(x, y);
		for (var i = 0; i < pathList.Count; i++)
		{
			paint.Color = colorList[i];
			canvas.DrawPath(pathList[i], paint);
		}
		canvas.Restore();
	}

	/// <summary>
	/// Reads the rest of a picture whose metadata has been read: the version byte, then width and
	/// height as 16-bit little-endian values. The paths follow as a 32-bit count, and each path as
	/// its colour, a 32-bit count of curves and the curves.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static Picture Read(BinaryReader reader, byte[] metadata)
	{
		var picture = new Picture
		{
			Version = metadata[0],
			Width = BinaryPrimitives.ReadUInt16LittleEndian(metadata.AsSpan(1)),
			Height = BinaryPrimitives.ReadUInt16LittleEndian(metadata.AsSpan(3)),
			PathList = new List<SKPath>(),
			colorList = new List<SKColor>()
		};
		var state = new PathReadState { reader = reader };
		var count = reader.ReadInt32();
		for (state.currentIndex = 0; state.currentIndex < count; state.currentIndex++)
		{
			var color = ReadBytes(reader, KdaFormatMetadata.ColorSizeInBytes);
			picture.colorList.Add(new SKColor(color[0], color[1], color[2]));
			picture.PathList.Add(ReadPath(state));
		}
		return picture;
	}

	/// <summary>
	/// Reads one path: each curve is its CurveType byte and its points, which go on from the last
	/// point of the curve before, across paths.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static SKPath ReadPath(PathReadState state)
	{
		var path = new SKPath();
		var count = state.reader.ReadInt32();
		for (var i = 0; i < count; i++)
		{
			var curveType = ReadBytes(state.reader, KdaFormatMetadata.CurveTypeSizeInBytes)[0];
			switch ((CurveType)curveType)
			{
				case CurveType.Move:
					path.MoveTo(ReadPoint(state, ReadBytes(state.reader, KdaFormatMetadata.PointSizeInBytes), 0));
					break;
				case CurveType.Line:
					path.LineTo(ReadPoint(state, ReadBytes(state.reader, KdaFormatMetadata.PointSizeInBytes), 0));
					break;
				case CurveType.Cubic:
					var cubic = ReadBytes(state.reader, KdaFormatMetadata.CubicSizeInBytes);
					var first = ReadPoint(state, cubic, 0);
					var second = ReadPoint(state, cubic, KdaFormatMetadata.PointSizeInBytes);
					path.CubicTo(first, second, ReadPoint(state, cubic, 2 * KdaFormatMetadata.PointSizeInBytes));
					break;
				default:
					throw new InvalidDataException($"Unknown curve type {curveType} in path {state.currentIndex}.");
			}
		}
		return path;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static SKPoint ReadPoint(PathReadState state, byte[] data, int offset)
	{
		state.lastPoint = CompressionHelpers.DecodePoint(data, offset, state.lastPoint);
		return state.lastPoint;
	}

	/// <summary>
	/// Exactly count bytes; a page that ends before them is cut short.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static byte[] ReadBytes(BinaryReader reader, int count)
	{
		var bytes = reader.ReadBytes(count);
		if (bytes.Length < count)
		{
			throw new EndOfStreamException("The page ends inside a picture.");
		}
		return bytes;
	}
}
