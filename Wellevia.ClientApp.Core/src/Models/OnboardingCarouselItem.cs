/*
 * Describes one onboarding carousel slide read from JSON, where several properties map to JSON
 * keys with other names.
 */
using MvvmCross;
using Newtonsoft.Json;

using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Models
{
    public class OnboardingCarouselItem
    {
        #region Properties

        [JsonProperty("Title")]
        public string Title { set; get; }

        /// <summary>
        /// Filled from the JSON key SubTitle.
        /// </summary>
        [JsonProperty("SubTitle")]
        public string Description { get; set; }

        [JsonProperty("Caption")]
        public string Caption { get; set; }

        /// <summary>
        /// This and LandscapeImagePath come from the tablet image keys, and PhoneImage comes from
        /// its own key.
        /// </summary>
        [JsonProperty("TabletPortraitImage")]
        public string PortraitImagePath { set; get; }

        [JsonProperty("TabletLandscapeImage")]
        public string LandscapeImagePath { set; get; }

        /// <summary>
        /// With no attribute, Json.NET matches it by its own name.
        /// </summary>
        public string WaveImagePath { set; get; }

        /// <summary>
        /// Filled from the IdentifierCode key.
        /// </summary>
        [JsonProperty("IdentifierCode")]
        public string AnalyticsData { get; set; }

        [JsonProperty("DisplayOrder")]
        public int DisplayOrder { set; get; }

        [JsonProperty("IsActive")]
        public bool IsActive { set; get; }

        [JsonProperty("PhoneImage")]
        public string PhoneImage { set; get; }

        #endregion
    }
}
