/*
 * Custom lookup errors, from InvalidOrderId at 0 to InvalidAuthorizationToken at 3.
 */
namespace Wellevia.Shared
{
	public enum LookupCustomError
	{
		InvalidOrderId,
		MissingSignedTransactions,
		NoSubscription,
		InvalidAuthorizationToken
	}
}
