/*
 * Holds the order of a document's layers as a list of layer ids.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class LayersOrderV2Model : ClientEntityModel
    {
        public string DocumentId { get; set; }
        public IList<string> OrderedLayerIds { get; set; }
    }
}
