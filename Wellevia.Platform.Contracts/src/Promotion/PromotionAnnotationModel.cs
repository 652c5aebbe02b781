/*
 * Adds a user reference and display name to the inherited promotion title fields for JSON
 * exchange.
 */
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionAnnotationModel : PromotionTitleModel
    {
        [JsonProperty("userRef")]
        public string UserRef { get; set; }

        [JsonProperty("userDisplayName")]
        public string UserDisplayName { get; set; }
    }
}
