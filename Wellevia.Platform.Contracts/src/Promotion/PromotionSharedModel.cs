namespace Wellevia.Platform.Contracts.Promotion
{
    using System.Collections.Generic;

    /// <summary>
    /// Flat summary of a promoted item for display. Every member is a settable reference type, so
    /// any of them can be null unless the producer fills it.
    /// </summary>
    public class PromotionSharedModel
    {
        /// <summary>
        /// Title of the promoted entity
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Artist(s) involved in the creation
        /// </summary>
        public string Artist { get; set; }

        /// <summary>
        /// Instrument that is included in the promotion
        /// </summary>
        public string Instrument { get; set; }

        /// <summary>
        /// Layer that is included in the promotion
        /// </summary>
        public string Layer { get; set; }

        /// <summary>
        /// Profile name of a user
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// The URL of an image that is added to the promotion.
        /// </summary>
        public string CoverUrl { get; set; }

        /// <summary>
        /// The instrumentation icons
        /// </summary>
        public List<string> InstrumentationIcons { get; set; }
    }
}
