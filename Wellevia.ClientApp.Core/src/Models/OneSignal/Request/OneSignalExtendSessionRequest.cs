/*
 * JSON body that carries an active time alongside a fixed state value.
 */
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Models.OneSignal.Request
{
    public class OneSignalExtendSessionRequest
    {
        /// <summary>
        /// Get-only with an initializer, so it always serializes as "game".
        /// </summary>
        [JsonProperty("state")]
        public string State { get; } = "game";

        [JsonProperty("active_time")]
        public long ActiveTime { get; set; }
    }
}
