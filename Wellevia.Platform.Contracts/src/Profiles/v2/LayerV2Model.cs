/*
 * Describes one layer of a document by its name, visibility, active state and an optional label
 * timestamp.
 */
using System;

namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class LayerV2Model : ClientEntityModel
    {
        public string DocumentId { get; set; }
        public string Name { get; set; }
        public bool IsVisible { get; set; }

        public bool IsActive { get; set; }

        public DateTime? UpdatedAtForLabel { get; set; }
    }
}
