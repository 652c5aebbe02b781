/*
 * Reports as JSON whether a user may apply or redeem referral codes, along with their subscription
 * store, status and remaining trial days.
 */
using Newtonsoft.Json;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class ReferEligibilityOutputModel
    {
        [JsonProperty("canApplyCode")]
        public bool CanApplyCode { get; set; }

        [JsonProperty("canRedeem")]
        public bool CanRedeem { get; set; }

        [JsonProperty("canRedeemReferred")] 
        public bool CanRedeemReferred { get; set; }

        /// <summary>
        /// This field is nullable so the store can be absent, whereas SubscriptionStatus always
        /// carries a value and falls back to the enum's zero value when missing.
        /// </summary>
        [JsonProperty("subscriptionStoreType")]
        public StoreType? SubscriptionStoreType { get; set; }

        [JsonProperty("subscriptionStatus")]
        public SubscriptionStatus SubscriptionStatus { get; set; }

        [JsonProperty("trialDaysLeft")]
        public int TrialDaysLeft { get; set; }
    }
}
