/*
 * Groups three string identifiers: an applied referral code, the referred user and an original
 * transaction.
 */
namespace Wellevia.Platform.Contracts.Referrals
{
    public class RedeemSubscriptionRequest
    {
        public string AppliedReferralCodeId { get; set; }

        public string ReferredUserId { get; set; }
        public string OriginalTransactionId { get; set; }
    }
}
