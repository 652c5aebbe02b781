/*
 * Approval states. Undefined is 0, so it is the default value.
 */
namespace Wellevia.Shared
{
	public enum ApprovalState
	{
		Undefined,
		Pending,
		Rejected,
		Approved
	}
}
