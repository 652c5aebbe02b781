/*
 * Profile kinds: Temporary is 0 and the default, Regular is 1 and Auto is 2.
 */
namespace Wellevia.Shared
{
	public enum ProfileType
	{
		Temporary,
		Regular,
		Auto
	}
}
