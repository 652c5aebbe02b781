/*
 * Anonymization stages from None, which is 0 and the default, through Completed at 6.
 */
namespace Wellevia.Shared
{
	public enum AnonymizationStatus
	{
		None,
		InProgress,
		ReviewRequired,
		Approved,
		Rejected,
		Withdrawn,
		Completed
	}
}
