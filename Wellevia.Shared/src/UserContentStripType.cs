/*
 * User content strip kinds: RecentlyPlayed is 0 and the default, and Recommended is 1.
 */
namespace Wellevia.Shared
{
	public enum UserContentStripType
	{
		RecentlyPlayed,
		Recommended,
	}
}
