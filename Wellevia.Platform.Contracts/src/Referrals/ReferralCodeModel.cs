/*
 * Wraps one referral code string in a JSON object under the key "code".
 */
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class ReferralCodeModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
