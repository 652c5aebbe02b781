/*
 * Summarizes one referral for display with the person's name and picture, the redemption state as
 * a RedemptionType, and the dates of acceptance and of the redemption start and finish.
 */
using System;
using Newtonsoft.Json;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class ReferalModel
    {
        [JsonProperty("fullName")]
        public string FullName { get; set; }

        [JsonProperty("profileImageUrl")]
        public string ProfileImageUrl { get; set; }

        [JsonProperty("redeemStatus")]
        public RedemptionType RedeemStatus { get; set; }

        /// <summary>
        /// The three dates are nullable, so each can be left unset independently of RedeemStatus.
        /// </summary>
        [JsonProperty("acceptedOn")]
        public DateTime? AcceptedOn { get; set; }

        [JsonProperty("redeemStartingOn")]
        public DateTime? RedeemStartingOn { get; set; }

        [JsonProperty("redeemFinishedOn")]
        public DateTime? RedeemFinishedOn { get; set; }
    }
}
