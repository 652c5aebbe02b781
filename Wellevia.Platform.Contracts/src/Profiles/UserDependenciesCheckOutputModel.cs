/*
 * Carries one flag for whether a user has dependencies; false unless set.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserDependenciesCheckOutputModel
	{
		public bool UserHasDependencies { get; set; }
	}
}
