using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Referrals
{
    /// <summary>
    ///   Signature response.
    ///   Required for Discounting
    /// </summary>
    public class SubscriptionOfferSignatureModel
    {
        /// <summary>
        ///   Signature aquired.
        /// </summary>
        [JsonProperty("signature")]
        public string Signature { get; set; }

        /// <summary>
        ///   product identifier.
        /// </summary>
        [JsonProperty("productIdentifier")]
        public string ProductIdentifier { get; set; }

        /// <summary>
        ///   offer identifier.
        /// </summary>
        [JsonProperty("offerIdentifier")]
        public string OfferIdentifier { get; set; }

        /// <summary>
        ///   generated nonce for security purposes.
        /// </summary>
        [JsonProperty("nonce")]
        public string Nonce { get; set; }

        /// <summary>
        ///   key identifier.
        /// </summary>
        [JsonProperty("keyIdentifier")]
        public string KeyIdentifier { get; set; }

        /// <summary>
        ///   generated number based off of what day and time it is.
        /// </summary>
        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }
    }
}
