/*
 * Monthly and Yearly share the values 0 and 1 with SubscriptionType, but SingleType is 3 rather
 * than 2.
 */
namespace Wellevia.Shared
{
	public enum SubscriptionTypeFilter
	{
		Monthly,
		Yearly,
		All,
		SingleType
	}
}
