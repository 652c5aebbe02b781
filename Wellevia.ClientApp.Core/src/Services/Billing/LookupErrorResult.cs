/*
 * Reasons an order lookup can fail; InvalidOrderId is zero and thus the default value.
 */
namespace Wellevia.ClientApp.Core.Services.Billing
{
    public enum LookupErrorResult
    {
        InvalidOrderId = 0,
        MissingSignedTransactions = 1,
        NoSubscription = 2,
        InvalidAuthorizationToken = 3
    }
}
