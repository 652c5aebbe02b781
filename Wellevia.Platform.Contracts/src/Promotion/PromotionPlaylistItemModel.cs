/*
 * Describes one playlist entry with settable text, icon and link properties; LinkModel comes from
 * the Content contracts namespace.
 */
using Wellevia.Platform.Contracts.Content;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Promotion
{
    public class PromotionPlaylistItemModel
    {
        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Contributor { get; set; }

        public string ContributorRef { get; set; }

        public string Publisher { get; set; }

        public string PublisherRef { get; set; }

        public string CoverUrl { get; set; }

        public string Instrumentation { get; set; }

        public List<string> InstrumentIcons { get; set; }

        /// <summary>
        /// Nullable, so a missing page count stays null instead of defaulting to 0.
        /// </summary>
        public int? NrOfPages { get; set; }

        public string Slug { get; set; }

        public LinkModel Link { get; set; }
    }
}
