namespace Wellevia.Platform.Contracts.Subscription
{
    /// <summary>
    /// Whether the user may open a score now, and whether the user opened it before.
    /// </summary>
    public class ValidationModel
    {
        public bool IsScoreAvailable { get; set; }

        public bool WasScoreEverVisited { get; set; }
    }
}
