namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// The limitation of a score for the user, and what has to be shown or done before it opens.
    /// </summary>
    public class ScoreAccessResult
    {
        public ScoreAccessLimitation Limitation { get; set; }

        public bool PhoneVerificationRequired { get; set; }

        public bool ShowStoreOfflineLimitPopup { get; set; }
    }
}
