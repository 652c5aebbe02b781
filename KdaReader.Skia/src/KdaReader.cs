using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace KdaReader.Skia;

/// <summary>
/// Reads a score page: one picture after another, each MetadataSizeInBytes of metadata and its
/// paths. The first picture is the page itself, the MainModel. The reader owns the stream and
/// closes it when disposed.
/// </summary>
public class KdaReader : IDisposable
{
	private readonly BinaryReader reader;

	private Picture mainModel;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public KdaReader(Stream stream)
	{
		reader = new BinaryReader(stream);
	}

	/// <summary>
	/// The first picture of the page, read on first use; null for an empty stream.
	/// </summary>
	public Picture MainModel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mainModel ??= ReadPicture();
		}
	}

	/// <summary>
	/// The pictures of the page, each read as it is asked for: the MainModel first and, unless
	/// mainModelOnly, every picture after it to the end of the stream.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerable<Picture> LoadProgressive(bool mainModelOnly)
	{
		if (MainModel == null)
		{
			yield break;
		}
		yield return MainModel;
		if (mainModelOnly)
		{
			yield break;
		}
		for (var picture = ReadPicture(); picture != null; picture = ReadPicture())
		{
			yield return picture;
		}
	}

	/// <summary>
	/// The next picture, or null where the stream ends before its metadata.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private Picture ReadPicture()
	{
		var metadata = reader.ReadBytes(KdaFormatMetadata.MetadataSizeInBytes);
		if (metadata.Length == 0)
		{
			return null;
		}
		if (metadata.Length < KdaFormatMetadata.MetadataSizeInBytes)
		{
			throw new EndOfStreamException("The page ends inside a picture's metadata.");
		}
		return Picture.Read(reader, metadata);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Dispose()
	{
		reader.Dispose();
	}
}
