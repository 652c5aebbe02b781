namespace Wellevia.ClientApp.Core.Models.Cms.Release {
    /// <summary>
    /// The free-trial section of the release settings: its length and the onboarding flow that
    /// offers it.
    /// </summary>
    public class FreeTrialSettings {
        public string Days { get; set; }

        public FlowType FlowType { get; set; }
    }
}
