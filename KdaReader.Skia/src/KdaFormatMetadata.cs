/*
 * Byte sizes of stored picture fields.
 */
namespace KdaReader.Skia;

public static class KdaFormatMetadata
{
	/// <summary>
	/// Three points of four bytes.
	/// </summary>
	public const int CubicSizeInBytes = 12;

	public const int PointSizeInBytes = 4;

	public const int ColorSizeInBytes = 3;

	public const int CurveTypeSizeInBytes = 1;

	/// <summary>
	/// Version, width and height.
	/// </summary>
	public const int MetadataSizeInBytes = 5;
}
