/*
 * Offboarding actions, from Back at 0 to CompleteCancellation at 4.
 */
namespace Wellevia.Shared
{
	public enum OffboardingActionType
	{
		Back,
		ContinueToCancellation,
		SupportLinkClicked,
		CancelAnyway,
		CompleteCancellation
	}
}
