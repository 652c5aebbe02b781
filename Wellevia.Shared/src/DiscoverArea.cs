/*
 * Discover areas. Other is 0, so an unset value reads as Other.
 */
namespace Wellevia.Shared
{
	public enum DiscoverArea
	{
		Other,
		Main,
		Artist,
		Publisher,
		Search
	}
}
