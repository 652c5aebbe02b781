/*
 * Entity row for a document upload, its user and whether it was uploaded.
 */
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public class UploadItemDto : Entity
    {
        public bool IsUploaded { get; set; }

        public string UserId { get; set; }
        
        [NotNull]
        public string DocumentId { get; set; }

        public string DocumentFilename { get; set; }
    }
}
