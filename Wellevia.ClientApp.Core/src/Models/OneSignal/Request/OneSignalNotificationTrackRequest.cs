/*
 * JSON body that pairs an app id with an opened flag.
 */
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Models.OneSignal.Request
{
    public class OneSignalNotificationTrackRequest
    {
        [JsonProperty("app_id")]
        public string AppId { get; set; }

        /// <summary>
        /// Get-only with an initializer, so every request sends opened as true.
        /// </summary>
        [JsonProperty("opened")]
        public bool Opened { get; } = true;
    }
}
