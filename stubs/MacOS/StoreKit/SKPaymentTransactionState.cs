// Stand-in for StoreKit (macOS host, not available here): the state of a payment transaction.
namespace StoreKit
{
	public enum SKPaymentTransactionState
	{
		Purchased = 1,
		Failed = 2,
		Restored = 3,
	}
}
