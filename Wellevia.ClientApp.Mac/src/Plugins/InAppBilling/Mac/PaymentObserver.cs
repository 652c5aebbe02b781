/*
 * Bridges StoreKit's payment queue to the billing plugin's callbacks for one purchase or restore.
 * A purchase is reported to the purchase handler and also as a billing purchase, while a failure
 * goes only to the purchase handler. Restored transactions are held until the queue reports that
 * restoring has finished or failed; the list is then handed over and cleared, so the same observer
 * can serve another restore.
 */
using System;
using System.Collections.Generic;
using Foundation;
using Plugin.InAppBilling;
using StoreKit;

namespace Wellevia.ClientApp.Mac.Plugins.InAppBilling.Mac
{
    /// <summary>
    /// Watches the payment queue for one purchase or one restore: bought and failed transactions
    /// go to the purchase handler, restored ones are gathered and handed to the restore handler
    /// once the queue has finished restoring.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class PaymentObserver : SKPaymentTransactionObserver
    {
        private readonly Action<SKPaymentTransaction, bool> _onPurchase;
        private readonly Action<SKPaymentTransaction[]> _onRestore;
        private readonly Action<InAppBillingPurchase> _onPurchaseComplete;
        /// <summary>
        /// Holds the restored transactions collected between the start of a restore and its
        /// completion callback. It is emptied on both completion paths.
        /// </summary>
        private readonly List<SKPaymentTransaction> _restoredTransactions = new List<SKPaymentTransaction>();

        public PaymentObserver(Action<SKPaymentTransaction, bool> onPurchase, Action<SKPaymentTransaction[]> onRestore, Action<InAppBillingPurchase> onPurchaseComplete)
        {
            _onPurchase = onPurchase;
            _onRestore = onRestore;
            _onPurchaseComplete = onPurchaseComplete;
        }

        /// <summary>
        /// Tells this observer's traces apart from those of earlier ones.
        /// </summary>
        public string Session { get; } = Guid.NewGuid().ToString("N");

        public override void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions)
        {
            foreach (var transaction in transactions)
            {
                // Only three states are handled. Others, such as purchasing or deferred, match no
                // case and stay unfinished in the queue.
                switch (transaction.TransactionState)
                {
                    case SKPaymentTransactionState.Purchased:
                        // The purchase handler hears of the success before the billing purchase is
                        // built and reported.
                        _onPurchase?.Invoke(transaction, true);
                        _onPurchaseComplete?.Invoke(new InAppBillingPurchase
                        {
                            Id = transaction.TransactionIdentifier,
                            ProductId = transaction.Payment?.ProductIdentifier,
                            TransactionDateUtc = (DateTime)transaction.TransactionDate,
                            State = InAppBillingPurchaseState.Purchased,
                            PurchaseToken = transaction.TransactionReceipt?.ToString()
                        });
                        // Finishing removes the transaction from the queue; StoreKit keeps
                        // delivering unfinished transactions, even across launches.
                        queue.FinishTransaction(transaction);
                        break;
                    case SKPaymentTransactionState.Failed:
                        _onPurchase?.Invoke(transaction, false);
                        queue.FinishTransaction(transaction);
                        break;
                    case SKPaymentTransactionState.Restored:
                        _restoredTransactions.Add(transaction);
                        queue.FinishTransaction(transaction);
                        break;
                }
            }
        }

        public override void PaymentQueueRestoreCompletedTransactionsFinished(SKPaymentQueue queue)
        {
            // The list is copied to an array before clearing, so the handler gets its own snapshot
            // and a later restore starts from an empty list.
            var restored = _restoredTransactions.ToArray();
            _restoredTransactions.Clear();
            _onRestore?.Invoke(restored);
        }

        /// <summary>
        /// A failed restore ends with nothing restored.
        /// </summary>
        public override void RestoreCompletedTransactionsFailedWithError(SKPaymentQueue queue, NSError error)
        {
            // Transactions already collected during this restore are dropped, even though each was
            // finished when it arrived.
            _restoredTransactions.Clear();
            _onRestore?.Invoke(new SKPaymentTransaction[0]);
        }
    }
}
