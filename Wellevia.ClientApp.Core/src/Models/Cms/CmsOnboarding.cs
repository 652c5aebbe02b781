/*
 * Defines the deserialization shape of CMS onboarding content. The root's "onBoarding" array
 * becomes a list of pages, and each page carries its carousel items and display fields. Only the
 * root list has an explicit JSON name; the other properties rely on Newtonsoft's default name
 * matching.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.Core.Models.Cms {
    public class OnBoardingPage {
        public IList<OnboardingCarouselItem> Screen { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
        public int PriceDefault { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
        public string CallToAction { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
        /// <summary>
        /// Stored exactly as deserialized and not derived from Screen, so it can differ from
        /// Screen's actual count.
        /// </summary>
        public int CarouselItemCount { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
        public string ScreenId { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
        public string Caption { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
    }

    public class CmsOnboarding {
        [JsonProperty("onBoarding")]
        public IList<OnBoardingPage> OnBoardingPages { [SuppressMessage("ReSharper", "UnusedMember.Global")] set; get; }
    }
}
