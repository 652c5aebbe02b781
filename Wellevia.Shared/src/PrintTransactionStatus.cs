/*
 * Print transaction states: None is 0, Waiting is 1, Success is 2 and Failed is 3.
 */
namespace Wellevia.Shared
{
	public enum PrintTransactionStatus
	{
		None,
		Waiting,
		Success,
		Failed
	}
}
