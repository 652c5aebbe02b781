/*
 * Carries one bookmark between JSON and the layer that holds it, with every property bound to an
 * explicit key so that renaming a property leaves the wire format unchanged. Bookmarks sit in a
 * LayerDto's Bookmarks list. When bookmark layers are joined, bookmarks are matched by Id and the
 * first copy is kept.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// Bookmark as exchanged in JSON; property names map to camelCase keys.
    /// </summary>
    public class BookMarkDto
    {
        /// <summary>
        /// Json.NET can create instances through this parameterless constructor.
        /// </summary>
        public BookMarkDto()
        {
        }

        /// <summary>
        /// Two bookmarks with the same Id count as one when layers are joined, and the first one
        /// found is kept.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "pageNumber")]
        public int PageNumber { get; set; }

        /// <summary>
        /// Type and colour are kept as plain strings.
        /// </summary>
        [JsonProperty(PropertyName = "bookMarkType")]
        public string BookMarkType { get; set; }

        [JsonProperty(PropertyName = "color")]
        public string Color { get; set; }

        [JsonProperty(PropertyName = "createdAt")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// A course bookmark's title, owner, sync state, payload and layers.
        /// </summary>
        [JsonProperty(PropertyName = "downloaded")]
        public int Downloaded { get; set; }

        /// <summary>
        /// Stored as an int, like Downloaded, not as a bool.
        /// </summary>
        [JsonProperty(PropertyName = "favorite")]
        public int Favorite { get; set; }

        [JsonProperty(PropertyName = "modifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [JsonProperty(PropertyName = "ownerId")]
        public string OwnerId { get; set; }

        /// <summary>
        /// Nullable, unlike the other dates, which read as DateTime.MinValue when they are never
        /// set.
        /// </summary>
        [JsonProperty(PropertyName = "syncedDate")]
        public DateTime? SyncedDate { get; set; }

        [JsonProperty(PropertyName = "version")]
        public int Version { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "payload")]
        public string Payload { get; set; }

        /// <summary>
        /// Holds nested layers and is serialized with the bookmark.
        /// </summary>
        [JsonProperty(PropertyName = "layers")]
        public IEnumerable<LayerDto> Layers { get; set; }
    }
}
