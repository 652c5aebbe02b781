/*
 * The JSON request body for a new OneSignal session, with snake_case field names. Each property is
 * set to skip nulls, but only the nullable properties can actually be null.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Models.OneSignal.Request {
    public class OneSignalNewSessionRequest {
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"),
         JsonProperty("identifier", NullValueHandling = NullValueHandling.Ignore)]
        public string Identifier { get; set; }

        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"), JsonProperty("device_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DeviceType { get; set; }

        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"), JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }

        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"), JsonProperty("timezone", NullValueHandling = NullValueHandling.Ignore)]
        public int? Timezone { get; set; }

        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"), JsonProperty("device_os", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceOs { get; set; }

        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"), JsonProperty("game_version", NullValueHandling = NullValueHandling.Ignore)]
        public string AppVersion { get; set; }

        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global"),
         SuppressMessage("ReSharper", "ConvertToAutoProperty"), JsonProperty("test_type", NullValueHandling = NullValueHandling.Ignore)]
        public int? TestType { get; set; }
    }
}
