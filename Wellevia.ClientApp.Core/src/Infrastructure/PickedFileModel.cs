/*
 * Holds one picked file, with its name, type and content stream, plus API and user file ids and a
 * UserFileCreateModel contract model.
 */
using System.IO;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class PickedFileModel
    {
        public string FileName { get; set; }

        public string FileType { get; set; }

        public Stream FileStream { get; set; }

        public string ApiGeneratedId { get; set; }
        public string UserFileId { get; set; }

        public UserFileCreateModel ApiContractModel { get; set; }
    }
}
