/*
 * Describes one annotated resource with its metadata, cover, page count and the layers and
 * bookmarks placed on it. Identity and timestamps come from EntityModel.
 */
using Wellevia.Platform.Contracts.Content;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class InstrumentAnnotationModel : EntityModel
    {
        public Wellevia.Platform.Contracts.Content.LinkModel Resource { get; set; }
        /// <summary>
        /// Bookmarks appear both here and inside each LayerModel.
        /// </summary>
        public IList<BookmarkModel> Bookmarks { get; set; }
        public IList<LayerModel> Layers { get; set; }
        public string ArtistName { get; set; }
        public string Title { get; set; }
        public string Opus { get; set; }
        public string Instrumentation { get; set; }
        public string Cover { get; set; }
        public string BookmarkLayer { get; set; }
        public int PagesCount { get; set; }
        public List<string> InstrumentIcons { get; set; }
    }
}
