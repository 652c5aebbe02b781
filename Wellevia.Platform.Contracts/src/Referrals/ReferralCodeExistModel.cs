/*
 * Answers, as a single JSON boolean, whether a referral code exists.
 */
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class ReferralCodeExistModel
    {
        [JsonProperty("referralCodeExists")]
        public bool ReferralCodeExists { get; set; }
    }
}
