using System;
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
}
