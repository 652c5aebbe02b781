namespace Wellevia.Platform.Contracts.Promotion
{
    /// <summary>
    /// Pairs a catalog id with a title reference so that a title can be found within that
    /// publisher's catalog.
    /// </summary>
    public class PromotionTitleRefModel
    {
        /// <summary>
        /// Id of the catalog
        /// </summary>
        public string PublisherCatalogId { get; set; }

        /// <summary>
        /// Title Ref e.g. ISBN number, ISMN number.
        /// </summary>
        public string TitleRef { get; set; }
    }
}
