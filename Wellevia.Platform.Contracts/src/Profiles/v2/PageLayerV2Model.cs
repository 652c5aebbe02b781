/*
 * Holds the annotations that one layer places on one page, keyed by layer, document and page ids.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class PageLayerV2Model : ClientEntityModel
    {
        public string LayerId { get; set; }
        public string DocumentId { get; set; }
        public string PageId { get; set; }
        public IList<AnnotationV2Model> Annotations { get; set; }
    }
}
