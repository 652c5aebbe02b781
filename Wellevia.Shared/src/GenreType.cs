/*
 * Genres numbered 1 to 6, so the default value of 0 matches no member.
 */
namespace Wellevia.Shared
{

	public enum GenreType
	{
		Educational = 1,
		Classical = 2,
		Jazz = 3,
		Pop = 4,
		Stage = 5,
		Community = 6

	}
}
