// Stand-in for StoreKit (macOS host, not available here): SKPaymentTransactionObserver, callbacks of the payment queue.
using System;
using Foundation;

namespace StoreKit
{
	public abstract class SKPaymentTransactionObserver : NSObject
	{
		protected SKPaymentTransactionObserver() { }

		public abstract void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions);
		public virtual void RestoreCompletedTransactionsFailedWithError(SKPaymentQueue queue, NSError error) { }
		public virtual void PaymentQueueRestoreCompletedTransactionsFinished(SKPaymentQueue queue) { }
	}
}
