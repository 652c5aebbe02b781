/*
 * Curve kinds, stored as one byte before each curve's points.
 */
namespace KdaReader.Skia;

public enum CurveType
{
	Move,
	Line,
	Cubic
}
