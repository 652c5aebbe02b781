/*
 * A score-level annotation record that ties a resource reference and type to display details and
 * layer data. Layers and MetaData are marked Ignore, so sqlite-net stores only the scalar columns,
 * including LayersJson.
 */
using SQLite;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{   
    public class InstrumentAnnotationDto : Entity
    {
        public string ResourceRef { get; set; }
        public int ResourceType { get; set; }
        public string ArtistName { get; set; }
        public string Title { get; set; }
        public string Opus { get; set; }
        public string Instrumentation { get; set; }
        public string Cover { get; set; }
        public string BookmarkLayer { get; set; }

        /// <summary>
        /// This property lives only in memory and sqlite-net skips it, so anything that must
        /// persist with the row has to go through LayersJson.
        /// </summary>
        [Ignore]
        public IList<LayerDto> Layers { get; set; }

        public string LayersJson { get; set; }

        /// <summary>
        /// What is loaded of the score's pages, keyed by page number; not stored.
        /// </summary>
        [Ignore]
        public Dictionary<string, object> MetaData { get; set; } = new Dictionary<string, object>();
    }
}
