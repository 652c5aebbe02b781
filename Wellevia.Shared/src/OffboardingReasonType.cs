/*
 * Offboarding reasons. Other is 0 and the default, and four named reasons follow.
 */
namespace Wellevia.Shared
{
	public enum OffboardingReasonType
	{
		Other,
		CantFindWhatIWant,
		TechnicalProblems,
		TooExpensive,
		DontUseItEnough
	}
}
