/*
 * Describes one annotation layer, with its visibility and active state and its own bookmarks.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class LayerModel
    {
        /// <summary>
        /// The layer declares its own Id and timestamps instead of deriving from EntityModel, so it
        /// has no IsDeleted flag.
        /// </summary>
        public string Id { get; set; }
        public System.DateTime CreatedAt { get; set; }
        public System.DateTime UpdatedAt { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsVisible { get; set; }

        public IList<BookmarkModel> Bookmarks { get; set; }
    }
}
