/*
 * Marketing subscription state: None is 0, Trial is 1, Active is 2 and Expired is 3.
 */
namespace Wellevia.Shared
{
	public enum MarketingSubscriptionType
	{
		None,
		Trial,
		Active,
		Expired
	}
}
