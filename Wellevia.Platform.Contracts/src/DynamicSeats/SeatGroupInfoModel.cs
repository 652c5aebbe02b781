/*
 * Gathers a seat group's settings: its channel, its renew and idle time spans, an optional
 * extension period, app feature states, and flags for screen sharing, watermarking and phone
 * verification.
 */
using Wellevia.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class SeatGroupInfoModel
    {
        public string SeatGroupRef { get; set; }
        public string ChannelRef { get; set; }
        public string ChannelName { get; set; }
        public TimeSpan RenewTime { get; set; }
        public TimeSpan IdleTimeOut { get; set; }
        /// <summary>
        /// Nullable, so it can be null.
        /// </summary>
        public TimeSpan? ExtensionPeriod { get; set; }
        /// <summary>
        /// The dictionary has enum keys and values, so the custom converter is used when it is
        /// serialised with Newtonsoft.Json.
        /// </summary>
        [JsonConverter(typeof(DictionaryEnumJsonConverter<AppFeatureSetting, AppFeatureState>))]
        public Dictionary<AppFeatureSetting, AppFeatureState> AppFeatureSettings { get; set; }
        public bool ScreenSharingAllowed { get; set; }
        public WatermarkSettingsModel WatermarkSettings { get; set; }
        public bool SkipPhoneVerification { get; set; }

    }
}
