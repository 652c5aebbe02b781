/*
 * This enum has a single member with value 0, so that member is also the default.
 */
namespace Wellevia.Shared
{
	public enum ExternalTrackerPlatform
	{
		Adjust
	}
}
