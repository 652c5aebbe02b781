using System.Runtime.CompilerServices;

namespace KdaReader.Skia;

/// <summary>
/// Has no members beyond an empty constructor.
/// </summary>
internal class CompressionHelpers
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public CompressionHelpers()
	{
	}
}
