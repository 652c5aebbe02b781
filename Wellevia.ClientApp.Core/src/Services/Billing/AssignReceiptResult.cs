/*
 * Lists the outcomes of assigning a store receipt to a user account.
 */
namespace Wellevia.ClientApp.Core.Services.Billing
{
    public enum AssignReceiptResult
    {
        /// <summary>
        /// Values start at 1, so a default-initialised variable (0) matches no named member.
        /// </summary>
        NoError = 1,
        UnknownError = 2,
        UserNotRegistered = 3,
        SubscriptionUsed = 4,
        ExpiredSubsciption = 5,
        InvalidReceipt = 6,
        NoReceiptPersisted = 7,
        AutoProfileReceipt = 8,
        UnassignedAppleReceipt = 9,
        InvalidOrderId = 10,
        LookupAssigned = 11,
        LookupUnassigned = 12,
        Cancel = 13
    }
}
