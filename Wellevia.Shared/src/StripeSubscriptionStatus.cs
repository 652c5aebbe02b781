/*
 * Stripe subscription state: Active is 0, Error is 1 and RequireUserAction is 2.
 */
namespace Wellevia.Shared
{
	public enum StripeSubscriptionStatus
	{
		Active,
		Error,
		RequireUserAction
	}
}
