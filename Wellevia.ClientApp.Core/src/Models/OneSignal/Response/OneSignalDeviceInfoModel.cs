/*
 * Reads a device record from JSON using the same snake_case keys as the device request, plus
 * last_active. Properties have no null handling, so keys missing from the JSON leave their
 * defaults in place.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Models.OneSignal.Response
{
    public class OneSignalDeviceInfoModel
    {
        [JsonProperty("app_id")]
        public string AppId { get; set; }

        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        /// <summary>
        /// Not nullable, so a missing device_type reads as 0.
        /// </summary>
        [JsonProperty("device_type")]
        public int DeviceType { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// Nullable, unlike DeviceType, so an absent timezone stays null.
        /// </summary>
        [JsonProperty("timezone")]
        public int? Timezone { get; set; }

        [JsonProperty("device_model")]
        public string DeviceModel { get; set; }

        [JsonProperty("device_os")]
        public string DeviceOs { get; set; }

        [JsonProperty("game_version")]
        public string AppVersion { get; set; }

        [JsonProperty("external_user_id")]
        public string ExternalUserId { get; set; }

        /// <summary>
        /// Non-nullable, so an absent last_active reads as 0.
        /// </summary>
        [JsonProperty("last_active")]
        public long LastActive { get; set; }

        [JsonProperty("tags")]
        public Dictionary<string, string> Tags { get; set; }
    }
}
