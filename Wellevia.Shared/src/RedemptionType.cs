/*
 * Redemption use: NotUsed is 0 and the default, Gift is 1 and Subscription is 2.
 */
namespace Wellevia.Shared
{
	public enum RedemptionType
	{
		NotUsed,
		Gift,
		Subscription
	}
}
