namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents an annotation download request.
    /// </summary>
    public class AnnotationDownloadRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDownloadRequest"/> class.
        /// </summary>
        /// <param name="instrumentId">The instrument id.</param>
        /// <param name="shareId">The share id.</param>
        public AnnotationDownloadRequest(string instrumentId, string shareId)
        {
            // Both ids are stored as given. Null or empty values are not rejected here, so
            // whatever consumes the request must handle them.
            this.InstrumentId = instrumentId;
            this.ShareId = shareId;
        }

        /// <summary>
        /// Gets the instrument id.
        /// </summary>
        public string InstrumentId { get; set; }

        /// <summary>
        /// Gets the share id.
        /// </summary>
        public string ShareId { get; set; }
    }
}
