namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents the result of an annotation download request.
    /// </summary>
    public class AnnotationDownloadResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDownloadResult"/> class.
        /// </summary>
        /// <param name="annotationLayerId">The new annotation id.</param>
        public AnnotationDownloadResult(string annotationLayerId)
        {
            // Any result built with a layer id counts as successful, even when the id is null.
            this.IsSuccessful = true;
            this.NewAnnotationLayerId = annotationLayerId;
        }

        /// <summary>
        /// This is private so that a failed result can only come from the shared Failed instance.
        /// </summary>
        private AnnotationDownloadResult()
        {
            this.IsSuccessful = false;
        }

        /// <summary>
        /// This is one instance shared by all failures. Its public NewAnnotationLayerId setter
        /// means a change made through any reference is seen by every failed result.
        /// </summary>
        public static AnnotationDownloadResult Failed { get; } = new AnnotationDownloadResult();

        /// <summary>
        /// Gets the new annotation layer id.
        /// </summary>
        public string NewAnnotationLayerId { get; set; }

        /// <summary>
        /// Gets a value indicating whether the result is successful.
        /// </summary>
        public bool IsSuccessful { get; private set; }
    }
}
