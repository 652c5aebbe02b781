/*
 * Billing intervals from shortest to longest: Day is 0 and Year is 3.
 */
namespace Wellevia.Shared
{
	public enum SubscriptionInterval
	{
		Day,
		Week,
		Month,
		Year,
	}
}
