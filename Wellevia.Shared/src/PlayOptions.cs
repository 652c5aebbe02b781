/*
 * Flag set of play options. Each value is a power of two, so they combine: Alone | Teacher gives
 * 9.
 */
namespace Wellevia.Shared
{
	using System;

	[Flags]
	public enum PlayOptions
	{
		Alone = 1,
		SmallGroup = 2,
		LargeGroup = 4,
		Teacher = 8,
		Parent = 16
	}
}
