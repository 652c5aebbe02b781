/*
 * An immutable result of restoring a subscription. It holds the outcome of fetching purchases, the
 * receipt model involved, and an assignment outcome that is nullable, so it can be left empty.
 */
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public class RestoreSubscriptionResult
    {
        public PurchaseFetchResult FetchResult { get; }
        public AssignReceiptResult? AssignResult { get; }
        public ReceiptModel ReceiptModel { get; }

        public RestoreSubscriptionResult(
            PurchaseFetchResult fetchResult, 
            ReceiptModel receiptModel, 
            AssignReceiptResult? assignResult)
        {
            FetchResult = fetchResult;
            ReceiptModel = receiptModel;
            AssignResult = assignResult;
        }
    }
}
