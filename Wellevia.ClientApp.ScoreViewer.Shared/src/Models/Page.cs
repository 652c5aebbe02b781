namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// A page of a stored score item.
    /// </summary>
    public class Page
    {
        /// <summary>
        /// The user sees the page through the seat of an institution.
        /// </summary>
        public bool HasAccess { get; set; }
    }
}
