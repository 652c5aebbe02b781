/*
 * Flat data class for one annotation, holding artist, opus, title, instrument and layer fields
 * with a cover image and edit time, and no behavior of its own.
 */
using System;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class AnnotationModel
    {
        public string Id { set; get; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime EditedAt { set; get; }
        public string ArtistName { set; get; }
        public string Opus { set; get; }
        public string InstrumentId { set; get; }
        public AssetModel CoverImage { set; get; }
        public string Title { set; get; }
        public string Instrument { set; get; }
        public string LayerName { set; get; }
        public int ResourceType { set; get; }
        public string LayerId { set; get; }
    }
}
