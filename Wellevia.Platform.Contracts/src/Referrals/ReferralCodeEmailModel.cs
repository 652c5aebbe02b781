/*
 * Pairs an email address with a referral code, both serialized as plain strings.
 */
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class ReferralCodeEmailModel
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("referralCode")]
        public string ReferralCode { get; set; }
    }
}
