/*
 * Stripe checkout mode: Subscription is 0 and the default, and Setup is 1.
 */
namespace Wellevia.Shared
{
	public enum StripeCheckoutSessionMode
	{
		Subscription,
		Setup
	}
}
