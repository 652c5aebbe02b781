/*
 * Query state for a work-title page: publisher, text and reference filters, sorting, and
 * continuation-token paging.
 */
namespace Wellevia.Shared
{
    public class WorktitlePageViewModel
    {
        public string PublisherId { get; set; }
        public string Publisher { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Opus { get; set; }
        public string QueryStr { get; set; }
        public string PrintPricingTierRef { get; set; }
        public string EditionPublisherCatalogId { get; set; }
        /// <summary>
        /// The sort field is a free string name; its direction is held separately in SortOrder.
        /// </summary>
        public string SortField { get; set; }
        public SortDirectionModel SortOrder { get; set; }
        public string ContinuationToken { get; set; }
        public int PageSize { get; set; }
        public string ArtistRef { get; set; }
    }
}
