/*
 * Bridges the cross-platform in-app billing API to StoreKit on macOS. Product lookups go through
 * RequestProductsAsync, which starts an SKProductsRequest and awaits a ProductRequestDelegate's
 * task. Purchases and restores each register a PaymentObserver on the default SKPaymentQueue,
 * start the store operation and await a TaskCompletionSource that the observer's callback
 * completes. The observer is then removed, and the optional IInAppBillingVerifyPurchase checks
 * each transaction before it becomes an InAppBillingPurchase. The latest observer is kept in a
 * field so Dispose can remove it.
 */
using Foundation;
using Plugin.InAppBilling;
using StoreKit;

using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using Wellevia.ClientApp.Core.Analytics;

namespace Wellevia.ClientApp.Mac.Plugins.InAppBilling.Mac
{
    using CoreFoundation;

    [Preserve(AllMembers = true)]
    public partial class MacInAppBillingImplementation : BaseInAppBilling
    {
        /// <summary>
        /// Static, so one callback is shared by every instance and handed to each PaymentObserver
        /// created afterwards. Outside code can set it but not read it.
        /// </summary>
        private static Action<InAppBillingPurchase> onPurchaseComplete;

        public static Action<InAppBillingPurchase> OnPurchaseComplete { set => onPurchaseComplete = value; }

        private bool inTestingMode = false;
        /// <summary>
        /// Holds only the latest observer. Each restore or purchase replaces it, and Dispose
        /// removes whichever one is held at that time.
        /// </summary>
        private PaymentObserver paymentObserver;
        bool disposed = false;
        
        public override bool InTestingMode { set => inTestingMode = value; }

        public override async Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(string[] productIds)
        {
            // Reads productIds[0], so the array must be non-null and hold at least one id before
            // any store request is made.
            System.Diagnostics.Trace.WriteLine($"Get product info async for {productIds[0]}");
            var products = await RequestProductsAsync(productIds);

            // An empty result gives null rather than an empty sequence. RequestProductsAsync never
            // yields null, so Any is safe here.
            if (products.Any())
            {
                return products.Select(p =>
                {
                    var local = LocalizationService.LocalizationHelper.LocalizeFormattedPrice(p.Price);

                    // The currency code comes from the device's current region, not from the
                    // product. The price text comes from the localization helper.
                    return new InAppBillingProduct()
                    {
                        ProductId = p.ProductIdentifier,
                        Name = p.LocalizedTitle,
                        Description = p.LocalizedDescription,
                        LocalizedPrice = local,
                        CurrencyCode = RegionInfo.CurrentRegion.ISOCurrencySymbol,
                        MicrosPrice = (long)p.Price.DoubleValue
                    };
                });
            }

            return null;
        }

        public override async Task<IEnumerable<InAppBillingPurchase>> RestorePurchases(IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            var tcsTransaction = new TaskCompletionSource<SKPaymentTransaction[]>();

            var allTransactions = new List<SKPaymentTransaction>();

            Action<SKPaymentTransaction[]> handler = (transactions) =>
            {
                // Completes on the first batch the observer reports. The guard drops later
                // batches, so allTransactions holds only that first batch.
                if (tcsTransaction.Task.IsCompleted == false)
                {
                    allTransactions.AddRange(transactions);
                    tcsTransaction.SetResult(transactions);
                }
            };

            paymentObserver = new PaymentObserver(null, handler, onPurchaseComplete);
            SKPaymentQueue.DefaultQueue.AddTransactionObserver(paymentObserver);
            // The restore starts only after the observer is on the queue, so the handler is in
            // place when the restored transactions are reported.
            SKPaymentQueue.DefaultQueue.RestoreCompletedTransactions();
            
            await tcsTransaction.Task;
            // The observer is removed as soon as the first batch arrives, and the verification
            // below runs after that.
            SKPaymentQueue.DefaultQueue.RemoveTransactionObserver(paymentObserver);

            if (allTransactions == null || allTransactions.Count == 0)
            {
                return null;
            }

            // Store the purchases
            var purchases = new List<InAppBillingPurchase>();
            
            // Without a verifier, the restored transactions are dropped and null is returned.
            if (verifyPurchase == null)
                return null;

            // Each transaction is verified in turn, one await after another. The product id falls
            // back to the original transaction's payment when Payment is null.
            foreach (var nstran in allTransactions)
            {
                bool observerRequest = false;

                if (verifyPurchase != null)
                {
                    observerRequest = await verifyPurchase.VerifyPurchase(this, nstran.Payment?.ProductIdentifier ?? nstran.OriginalTransaction.Payment.ProductIdentifier, nstran.TransactionReceipt.ToString(), nstran, InAppBillingPurchaseState.Purchased);
                }

                var purchase = new InAppBillingPurchase()
                {
                    TransactionDateUtc = GetDateFromDateTime(nstran.TransactionDate.ToReverseAppleDate()),
                    Id = nstran.TransactionIdentifier,
                    ProductId = nstran.Payment?.ProductIdentifier ?? nstran.OriginalTransaction.Payment.ProductIdentifier,
                    State = observerRequest ? InAppBillingPurchaseState.Purchased : InAppBillingPurchaseState.Failed,
                    PurchaseToken = nstran.TransactionIdentifier
                };

                purchases.Add(purchase);
            }

            return purchases;
        }

        /// <summary>
        /// Main purchase method
        /// </summary>
        public override async Task<InAppBillingPurchase> PurchaseAsync(string productId, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            try
            {
                // When the store refuses payments, the body is skipped and null is returned with
                // no exception.
                if (ValidateOniOSAppropriately())
                {
                    var products = await RequestProductsAsync(new[] { productId });

                    if (products == null)
                    {
                        throw new InAppBillingPurchaseException(PurchaseError.InvalidProduct, "The console is not returning the requested product.");
                    }

                    var tcsTransaction = new TaskCompletionSource<SKPaymentTransaction>();
                    // Ignores transactions for other products, comparing ids case-insensitively.
                    // TrySet lets later callbacks arrive after completion without throwing.
                    Action<SKPaymentTransaction, bool> handler = (tran, success) =>
                   {
                       if (string.Equals(tran.Payment.ProductIdentifier, productId, StringComparison.InvariantCultureIgnoreCase))
                       {
                           if (success)
                           {
                               tcsTransaction.TrySetResult(tran);
                           }
                           else
                           {
                               var ex = new InAppBillingPurchaseException(PurchaseError.GeneralError, "Payment Transaction Failed");
                               tcsTransaction.TrySetException(ex);
                           }
                       }
                   };

                    paymentObserver = new PaymentObserver(handler, null, onPurchaseComplete);

                    System.Diagnostics.Trace.WriteLine($"AddTransactionObserver {paymentObserver.Session}");
                    // Registered before AddPayment so the handler is in place when the queue
                    // reports this payment's transaction.
                    SKPaymentQueue.DefaultQueue.AddTransactionObserver(paymentObserver);

                    System.Diagnostics.Trace.WriteLine($"AddPayment {paymentObserver.Session}");
                    SKPayment payment = SKPayment.CreateFrom(products.FirstOrDefault());
                    // The observer is taken off the queue before throwing, since no transaction
                    // will complete the task. The outer catch then rethrows this exception.
                    if (payment == null)
                    {
                        SKPaymentQueue.DefaultQueue.RemoveTransactionObserver(paymentObserver);
                        var ex = new InAppBillingPurchaseException(PurchaseError.GeneralError, "Payment Error Creating");
                        ex.AddDebugInfo($"{nameof(productId)} {productId}");
                        ex.AddDebugInfo($"Product Price {products.FirstOrDefault()}");
                        throw ex;
                    }

                    SKPaymentQueue.DefaultQueue.AddPayment(payment);
                    try
                    {
                        // A failed transaction faults this task, so the await throws into the
                        // catch below.
                        var paymentTransaction = await tcsTransaction.Task;
                        System.Diagnostics.Trace.WriteLine($"Task Complete {paymentObserver.Session}");

                        SKPaymentQueue.DefaultQueue.RemoveTransactionObserver(paymentObserver);

                        if (paymentTransaction == null)
                        {
                            FabricAnalytics.ReportNativePlatformException(FabricAnalytics.InAppBillPurchaseError, new InAppBillingPurchaseException(PurchaseError.GeneralError, "Product Purchase Failed."));
                            // This is thrown inside the try, so the catch below wraps it again and
                            // reports it a second time.
                            throw new InAppBillingPurchaseException(PurchaseError.GeneralError, "Product Purchase Failed.");
                        }

                        // With no verifier this stays false, so a purchase the store completed
                        // comes back with State Failed.
                        bool validated = false;

                        if (verifyPurchase != null)
                        {
                            validated = await verifyPurchase.VerifyPurchase(this, productId, paymentTransaction.TransactionReceipt.ToString(), paymentTransaction, InAppBillingPurchaseState.Purchased);
                        }

                        return new InAppBillingPurchase
                        {
                            // Store the purchases
                            TransactionDateUtc = GetDateFromDateTime(paymentTransaction.TransactionDate.ToReverseAppleDate()),
                            Id = paymentTransaction.TransactionIdentifier,
                            ProductId = paymentTransaction.Payment.ProductIdentifier,
                            State = validated ? InAppBillingPurchaseState.Purchased : InAppBillingPurchaseState.Failed,
                            PurchaseToken = paymentTransaction.TransactionReceipt.ToString()
                        };
                    }
                    catch (Exception ex)
                    {
                        // Every failure from the wait onward is rewrapped as a GeneralError
                        // purchase exception. The original message, stack and inner exception
                        // survive only as debug info.
                        var purchaseException = new InAppBillingPurchaseException(PurchaseError.GeneralError, $"Product Purchase Failed. {ex.Message}");
                        purchaseException.AddDebugInfo($"{nameof(ex.Message)} {ex.Message}");
                        purchaseException.AddDebugInfo($"{nameof(ex.StackTrace)} {ex.StackTrace}");
                        purchaseException.AddDebugInfo($"{nameof(ex.InnerException.StackTrace)} {ex.InnerException?.Message}");
                        purchaseException.AddDebugInfo($"{nameof(ex.InnerException.StackTrace)} {ex.InnerException?.StackTrace}");
                        FabricAnalytics.ReportNativePlatformException(FabricAnalytics.InAppBillPurchaseError, purchaseException);

                        throw purchaseException;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports a generic internal exception for every failure that reaches here.
                var internalException = new InAppBillingPurchaseException(PurchaseError.GeneralError, "I really messed up..");
                FabricAnalytics.ReportNativePlatformException(FabricAnalytics.InAppBillPurchaseError, internalException);
                // Only InAppBillingPurchaseException is rethrown, with the internal report's debug
                // info added. Any other exception is swallowed and the method returns null; one
                // example is the plain Exception from a failed product request.
                if (ex is InAppBillingPurchaseException iab)
                {
                    iab.AddDebugInfo(internalException.DebugInformation());
                    throw iab;
                }
            }

            return null;
        }

        /// <summary>
        /// Payments are attempted only where the store allows this user to make them.
        /// </summary>
        private bool ValidateOniOSAppropriately()
        {
            return SKPaymentQueue.CanMakePayments;
        }

        /// <summary>
        /// Asks the store for the products with these ids; ids the store does not know are left out.
        /// </summary>
        private async Task<IEnumerable<SKProduct>> RequestProductsAsync(string[] productIds)
        {
            var identifiers = new NSSet(productIds.Select(id => (NSObject)new NSString(id)).ToArray());
            var productRequestDelegate = new ProductRequestDelegate();
            var request = new SKProductsRequest(identifiers) { Delegate = productRequestDelegate };
            // WaitForResponse must be called before Start so the delegate's task exists when
            // StoreKit calls back. The callbacks do nothing while that task is null.
            var response = productRequestDelegate.WaitForResponse();
            request.Start();
            // await binds tighter than ??, so a null product array becomes an empty sequence. A
            // failed request throws here.
            return await response ?? Enumerable.Empty<SKProduct>();
        }

        /// <summary>
        /// The store's transaction dates as UTC.
        /// </summary>
        private static DateTime GetDateFromDateTime(DateTime date)
        {
            // An Unspecified time is relabeled UTC without shifting, so 10:00 stays 10:00. A Local
            // time is converted, and a Utc value passes through unchanged.
            return date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Utc) : date.ToUniversalTime();
        }

        /// <summary>
        /// Removes only the observer currently held. The disposed flag makes repeated calls do
        /// nothing, and with disposing false the object is only marked disposed.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (paymentObserver != null)
                    {
                        SKPaymentQueue.DefaultQueue.RemoveTransactionObserver(paymentObserver);
                    }
                }
                disposed = true;
            }
        }
    }


    // For fetching available products
    /// <summary>
    /// Product request delegate.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class ProductRequestDelegate : NSObject, ISKProductsRequestDelegate
    {
        /// <summary>
        /// Replaced on each WaitForResponse, so one delegate tracks one pending response at a time.
        /// </summary>
        TaskCompletionSource<IEnumerable<SKProduct>> tcsResponse;

        /// <summary>
        /// The products of the next response to this delegate.
        /// </summary>
        public Task<IEnumerable<SKProduct>> WaitForResponse()
        {
            tcsResponse = new TaskCompletionSource<IEnumerable<SKProduct>>();
            return tcsResponse.Task;
        }

        #region ISKRequestDelegate and ISKProductsRequestDelegate
        /// <summary>
        /// Export binds this method to the Objective-C selector StoreKit calls when a request
        /// fails. The error text becomes a plain Exception, and a null error leaves the task
        /// untouched.
        /// </summary>
        [Export("request:didFailWithError:")]
        public void RequestFailed(SKRequest request, NSError error)
        {
            if (error != null)
            {
                tcsResponse?.TrySetException(new Exception(error.ToString()));
            }
        }

        public void ReceivedResponse(SKProductsRequest request, SKProductsResponse response)
        {
            // TrySetResult ignores a response that arrives after a failure. A null response gives
            // a null result, which RequestProductsAsync turns into an empty sequence.
            tcsResponse?.TrySetResult(response?.Products);
        }
        #endregion
    }
}
