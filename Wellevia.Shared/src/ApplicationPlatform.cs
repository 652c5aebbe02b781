/*
 * Platform choice, where Default is 0 and Mac is 1.
 */
namespace Wellevia.Shared
{
	public enum ApplicationPlatform
	{
		Default,
		Mac
	}
}
