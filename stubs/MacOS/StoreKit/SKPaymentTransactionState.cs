// Stand-in for StoreKit (macOS host, not available here): the state of a payment transaction.
namespace StoreKit
{
	public enum SKPaymentTransactionState
	{
		Purchasing = 0,
		Purchased = 1,
		Failed = 2,
		Restored = 3,
		Deferred = 4,
	}
}
