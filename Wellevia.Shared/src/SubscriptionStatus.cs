/*
 * Subscription state: NotSubscribed is 0, SubscribedTrial is 1 and Subscribed is 2.
 */
namespace Wellevia.Shared
{
	public enum SubscriptionStatus
	{
		NotSubscribed,
		SubscribedTrial,
		Subscribed
	}
}
