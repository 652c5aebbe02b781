/*
 * Groups the per-page visibility and bookmark settings of one document and extends
 * ClientEntityModel.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class DocumentSettingsV2Model : ClientEntityModel
    {
        public string DocumentId { get; set; }
        public IList<PageSettingV2Model> PageSettings { get; set; }
    }
}
