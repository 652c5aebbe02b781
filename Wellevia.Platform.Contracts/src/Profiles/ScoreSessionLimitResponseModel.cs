namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// Result of a ScoreSessionLimit check
    /// </summary>
    public class ScoreSessionLimitResponseModel : ScoreSessionLimitModel
    {

        /// <summary>
        /// Sets a value indicating whether [force open].
        /// </summary>
        /// <value><c>true</c> if [force open]; otherwise, <c>false</c>.</value>
        public bool ForceOpen { get; set; }

        /// <summary>
        /// Sets the user guid.
        /// </summary>
        /// <value>The user GUID.</value>
        public string UserId { get; set; }
    }
}
