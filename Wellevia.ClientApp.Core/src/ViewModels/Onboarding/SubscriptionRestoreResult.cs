/*
 * Outcomes of a subscription restore attempt. Values are implicit, starting with Cancel at 0, so
 * an unset result reads as Cancel.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public enum SubscriptionRestoreResult
    {
        Cancel,
        NoValidSubscriptionFound,
        NoValidSubscriptionFoundUserHasToLogin,
        ValidSubscriptionFound,
        ValidSubscriptionFoundUserHasToLogin,
        UnassignedSubcriptionFound,
        LoginWithReceipt,
        NoValidSubscriptionFoundCustomFlow,
        AssignReceiptRegistered,
    }
}
