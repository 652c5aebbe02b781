/*
 * Row of the disk cache: the version-prefixed id as primary key, plus encrypted bytes.
 */
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer {
    internal class KdaFile {
        [PrimaryKey]
        public string Id { get; set; }

        public byte[] Content { get; set; }
    }
}
