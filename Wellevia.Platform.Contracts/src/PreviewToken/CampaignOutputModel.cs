/*
 * Sealed output model that pairs a campaign reference and description with the campaign's preview
 * token settings.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;

    public sealed class CampaignOutputModel : OutputModel
    {
        #region Public Properties

        /// <summary>
        /// CampaignRef is a public field rather than a property, unlike Description.
        /// </summary>
        public String CampaignRef;
        public String Description
        {
                        get;
                        set;
        }

        public PreviewTokenSettingsOutputModel PreviewTokenSettings;
        #endregion
    }
}
