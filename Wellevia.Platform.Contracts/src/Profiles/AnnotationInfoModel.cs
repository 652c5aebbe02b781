/*
 * Data contract for an annotated score. It pairs the linked resource and its annotation layers
 * with display details such as artist, title, instrumentation, cover and page count.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class AnnotationInfoModel : EntityModel
    {
        public LinkModel Resource { get; set; }

        /// <summary>
        /// Each entry summarises one layer, and the full layer content is not included here.
        /// </summary>
        public IList<AnnotationLayerInfoModel> Layers { get; set; }
        
        public string ArtistName { get; set; }

        public string Title { get; set; }

        public string Instrumentation { get; set; }

        public string Cover { get; set; }

        public int PagesCount { get; set; }
        
        public List<string> InstrumentIcons { get; set; }
    }
}
