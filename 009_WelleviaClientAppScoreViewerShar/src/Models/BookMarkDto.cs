using System;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// Bookmark as exchanged in JSON; property names map to camelCase keys.
    /// </summary>
    public class BookMarkDto
    {
        public BookMarkDto()
        {
        }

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
    }
}
