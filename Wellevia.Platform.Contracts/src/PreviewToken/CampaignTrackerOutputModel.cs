/*
 * Sealed output model that links a campaign reference to a tracker id and to external tracker ids
 * for each platform.
 */
namespace Wellevia.Platform.Contracts.PreviewToken
{
    using System;
    using System.Collections.Generic;
    using Wellevia.Shared;

    public sealed class CampaignTrackerOutputModel : OutputModel
    {
        #region Public Properties

        public String CampaignRef;
        public String TrackerId
        {
                        get;
                        set;
        }

        /// <summary>
        /// Because the dictionary is keyed by ApplicationPlatform, each platform holds at most one
        /// external id; it is null until assigned.
        /// </summary>
        public Dictionary<ApplicationPlatform, String> ExternalTrackerIds
        {
                        get;
                        set;
        }

        public ExternalTrackerPlatform ExternalTrackerPlatform
        {
                        get;
                        set;
        }
        #endregion
    }
}
