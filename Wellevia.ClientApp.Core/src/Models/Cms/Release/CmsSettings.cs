/*
 * Deserialization targets for CMS release settings. CmsSettings carries the platform's free-trial
 * data, the store link, the latest ReleaseInfo and a list of LoginProvider entries. Absent values
 * stay null, or 0 and false for numbers and flags.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Models.Cms.Release {
    public class CmsSettings {

        public string PlatformName { get; set; }
        /// <summary>
        /// This number is separate from the FreeTrial object. When the value is absent it stays 0.
        /// </summary>
        public int FreeTrialPeriod { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }
        /// <summary>
        /// May be null when the settings carry no free-trial section.
        /// </summary>
        public FreeTrialSettings FreeTrial { get; set; }
        public string StoreUrl { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }
        public ReleaseInfo LastVersion { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set;
        }
        /// <summary>
        /// Null when absent. The Order values are not applied here, so the list keeps the order it
        /// was deserialized in.
        /// </summary>
        public List<LoginProvider> LoginProviders { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }
        
    }

    public class LoginProvider {
        public string Name { get; set; }
        public int Order { [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")] get; set; }

    }

    public class ReleaseInfo {
        public string Version { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }

        public string Title { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }

        public string Subtitle { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }

        public string Description { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }

        public string CallToAction { [SuppressMessage("ReSharper", "UnusedMember.Global")] get; set; }
        
        public FlowTypeSetting OnBoardingFlowType { get; set; }
        /// <summary>
        /// When the data has no such field, this stays false and no update is forced.
        /// </summary>
        public bool ForceUpdate { get; set; }
    }
}
