/*
 * Records one referral link between a referring user and a referred user. It carries the referred
 * user's names and cover asset, redemption flags and dates, the redemption type, gift card details
 * and the creation time.
 */
using System;
using Newtonsoft.Json;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class ReferredUserModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("userRef")]
        public string UserRef { get; set; }

        /// <summary>
        /// JsonRequired makes Newtonsoft throw during deserialization when this key is missing or
        /// null. The same applies to the last name and cover but not to the first name, so a
        /// payload without a first name still passes.
        /// </summary>
        [JsonProperty("referredUserRef"), JsonRequired]
        public string ReferredUserRef { get; set; }

        [JsonProperty("referredUserFirstName")]
        public string ReferredUserFirstName { get; set; }

        [JsonProperty("referredUserLastName"), JsonRequired]
        public string ReferredUserLastName { get; set; }

        [JsonProperty("referredUserCover"), JsonRequired]
        public AssetModel ReferredUserCover { get; set; }

        /// <summary>
        /// Redeemed and Redeemable are independent flags that nothing here links, and both default
        /// to false when absent.
        /// </summary>
        [JsonProperty("redeemed")]
        public bool Redeemed { get; set; }

        [JsonProperty("redeemable")]
        public bool Redeemable { get; set; }

        [JsonProperty("redeemedOn")]
        public DateTime? RedeemedOn { get; set; }

        [JsonProperty("redeemRequestedOn")]
        public DateTime? RedeemRequestedOn { get; set; }

        [JsonProperty("redemptionType")]
        public RedemptionType RedemptionType { get; set; }

        [JsonProperty("giftCardUrl")]
        public string GiftCardUrl { get; set; }

        [JsonProperty("giftCardExpiryDate")]
        public DateTime? GiftCardExpiryDate { get; set; }

        /// <summary>
        /// CreatedAt is non-nullable, so a missing key deserializes to DateTime.MinValue rather
        /// than null.
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }
    }
}
