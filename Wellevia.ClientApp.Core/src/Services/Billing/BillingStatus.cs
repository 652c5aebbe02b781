/*
 * Coarse outcome codes for a billing operation, with Success as zero.
 */
namespace Wellevia.ClientApp.Core.Services.Billing
{
    public enum BillingStatus
    {
        Success = 0,
        NoConnection = 1,
        PurchaseError = 2,
        CustomError = 3
    }
}
