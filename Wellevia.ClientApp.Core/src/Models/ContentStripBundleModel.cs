namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// This pairs a platform content strip with the source it came from. Both are get-only
    /// properties, so the pairing cannot change after construction.
    /// </summary>
    public class ContentStripBundleModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentStripBundleModel"/> class.
        /// </summary>
        /// <param name="contentStripSourceType">Content strip source type.</param>
        /// <param name="contentStripModel">Content strip model.</param>
        public ContentStripBundleModel(
            ContentStripSourceType contentStripSourceType,
            Wellevia.Platform.Contracts.Content.ContentStripModel contentStripModel)
        {
            // Neither argument is checked for null, so a null strip model is kept as it is.
            this.ContentStripSourceType = contentStripSourceType;
            this.ContentStripModel = contentStripModel;
        }

        /// <summary>
        /// Gets the content strip source type.
        /// </summary>
        public ContentStripSourceType ContentStripSourceType { get; }

        /// <summary>
        /// Gets the content strip model.
        /// </summary>
        public Wellevia.Platform.Contracts.Content.ContentStripModel ContentStripModel { get; }
    }
}
