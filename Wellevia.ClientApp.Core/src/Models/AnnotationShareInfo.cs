namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents a share annotation model.
    /// </summary>
    public class AnnotationShareInfo
    {
        /// <summary>
        /// Gets a value indicating whether the share was uploaded by the user.
        /// </summary>
        public bool IsUserUpload { get; internal set; }

        /// <summary>
        /// Gets the upload owner name.
        /// </summary>
        public string UploadOwner { get; set; }

        /// <summary>
        /// Gets the artist name.
        /// </summary>
        public string UploadArtist { get; set; }

        /// <summary>
        /// Gets the share identifier.
        /// </summary>
        public string ShareId { get; set; }

        /// <summary>
        /// Gets the layer identifier.
        /// </summary>
        public string LayerId { get; set; }

        /// <summary>
        /// Gets the instrument identifier.
        /// </summary>
        public string InstrumentId { get; set; }

        /// <summary>
        /// Gets the instrumentation.
        /// </summary>
        public string Instrumentation { get; set; }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets the layer.
        /// </summary>
        public string Layer { get; set; }
    }
}
