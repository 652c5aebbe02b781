using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// The app's home profile, made up of one carousel and an ordered list of content strips.
    /// </summary>
    public class ApplicationProfileModel
    {
        /// <summary>
        /// Profile carousel
        /// </summary>
        public CarouselModel Carousel { get; set; }
        
        /// <summary>
        /// Profile content strips
        /// </summary>
        public IList<ContentStripLinkModel> ContentStrips { get; set; }
    }
}
