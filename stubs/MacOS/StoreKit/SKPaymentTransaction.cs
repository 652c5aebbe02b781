// Stand-in for StoreKit (macOS host, not available here): SKPaymentTransaction, the outcome of a payment.
using System;
using Foundation;

namespace StoreKit
{
	public class SKPaymentTransaction : NSObject
	{
		public SKPaymentTransaction(SKPayment payment, SKPaymentTransactionState state, NSError error = null)
		{
			Payment = payment;
			TransactionState = state;
			Error = error;
			TransactionDate = NSDate.Now;
			// Here the identifier is a new GUID and the date is the construction time, whereas
			// StoreKit sets both itself.
			TransactionIdentifier = Guid.NewGuid().ToString();
		}

		public SKPayment Payment { get; }
		public SKPaymentTransactionState TransactionState { get; }
		public NSError Error { get; }
		public NSDate TransactionDate { get; }
		public string TransactionIdentifier { get; }
		public NSData TransactionReceipt { get; set; }
		public SKPaymentTransaction OriginalTransaction { get; set; }
	}
}
