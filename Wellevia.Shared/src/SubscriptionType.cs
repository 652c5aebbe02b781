/*
 * Subscription kinds: Monthly is 0, Yearly is 1 and SingleSale is 2.
 */
namespace Wellevia.Shared
{
	public enum SubscriptionType
	{
		Monthly,
		Yearly,
		SingleSale
	}
}
