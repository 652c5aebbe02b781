// Stand-in for StoreKit (macOS host, not available here): SKPaymentQueue. Billing is not available here: every payment fails and nothing is restored (unpaid).
using System;
using System.Collections.Generic;
using Foundation;

namespace StoreKit
{
	public class SKPaymentQueue : NSObject
	{
		private readonly List<SKPaymentTransactionObserver> _observers = new List<SKPaymentTransactionObserver>();

		public static SKPaymentQueue DefaultQueue { get; } = new SKPaymentQueue();
		public static bool CanMakePayments => false;

		public void AddTransactionObserver(SKPaymentTransactionObserver observer)
		{
			if (observer != null && !_observers.Contains(observer))
				_observers.Add(observer);
		}

		public void RemoveTransactionObserver(SKPaymentTransactionObserver observer) => _observers.Remove(observer);

		/// <summary>No store here: the payment ends as a failed transaction, reported to every observer.</summary>
		public void AddPayment(SKPayment payment)
		{
			var failed = new SKPaymentTransaction(payment, SKPaymentTransactionState.Failed,
				new NSError(new NSString("SKErrorDomain"), 0));
			foreach (var observer in _observers.ToArray())
				observer.UpdatedTransactions(this, new[] { failed });
		}

		/// <summary>No store here: nothing was bought, so the restore finishes with no transactions.</summary>
		public void RestoreCompletedTransactions()
		{
			foreach (var observer in _observers.ToArray())
				observer.PaymentQueueRestoreCompletedTransactionsFinished(this);
		}

		public void FinishTransaction(SKPaymentTransaction transaction) { }
	}
}
