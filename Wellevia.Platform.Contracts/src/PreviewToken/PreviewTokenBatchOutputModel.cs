/*
 * Result of a batch preview token request for one campaign reference, holding two string-to-string
 * maps named Ismn and SubId.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System.Collections.Generic;

    public class PreviewTokenBatchOutputModel
    {
        #region Public Properties

        public string CampaignRef
        {
                        get;
                        set;
        }

        /// <summary>
        /// Keys are unique within each map, and nothing here ties an Ismn entry to a SubId entry.
        /// </summary>
        public Dictionary<string, string> Ismn
        {
                        get;
                        set;
        }

        public Dictionary<string, string> SubId
        {
                        get;
                        set;
        }
        #endregion
    }
}
