/*
 * Describes a device for OneSignal as a JSON body with snake_case keys. Every property is left out
 * of the JSON while it is null, so a caller sends only the fields it has set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Models.OneSignal.Request
{
    public class OneSignalDeviceRequest
    {
        [JsonProperty("app_id", NullValueHandling = NullValueHandling.Ignore)]
        public string AppId { get; set; }

        [JsonProperty("identifier", NullValueHandling = NullValueHandling.Ignore)]
        public string Identifier { get; set; }

        /// <summary>
        /// Nullable, so an unset device type is left out rather than sent as 0.
        /// </summary>
        [JsonProperty("device_type", NullValueHandling = NullValueHandling.Ignore)]
        public int? DeviceType { get; set; }

        [JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }

        /// <summary>
        /// Nullable for the same reason as DeviceType, so an unset timezone is never sent as 0.
        /// </summary>
        [JsonProperty("timezone", NullValueHandling = NullValueHandling.Ignore)]
        public int? Timezone { get; set; }

        [JsonProperty("device_model", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceModel { get; set; }

        [JsonProperty("device_os", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceOs { get; set; }

        [JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
        public string CreatedAt { get; set; }

        /// <summary>
        /// The app version goes out under the JSON key game_version, not a key taken from the
        /// property name.
        /// </summary>
        [JsonProperty("game_version", NullValueHandling = NullValueHandling.Ignore)]
        public string AppVersion { get; set; }

        [JsonProperty("external_user_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ExternalUserId { get; set; }

        [JsonProperty("test_type", NullValueHandling = NullValueHandling.Ignore)]
        public int? TestType { get; set; }

        /// <summary>
        /// A null dictionary drops the tags key entirely, but an empty dictionary is still written
        /// as an empty JSON object.
        /// </summary>
        [JsonProperty("tags", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> Tags { get; set; }
    }
}
