/*
 * Mutable set of strings describing a shared upload: share id, owner and owner reference, title,
 * artist, instrumentation and user file id.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public class UploadShareInfo
    {
        public string ShareId { get; set; }

        public string Owner { get; set; }

        public string Title { get; set; }

        public string Artist { get; set; }

        public string Instrumentation { get; set; }

        public string UserFileId { get; set; }

        public string OwnerUserRef { get; set; }
    }
}
