/*
 * Data card states: Saved is 0, then Submitted, InReview and Completed follow.
 */
namespace Wellevia.Shared.DataEnrichment
{
	public enum UserDataCardStatus
	{
		Saved,
		Submitted,
		InReview,
		Completed
	}
}
