namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// What limits the user's access to a score, if anything.
    /// </summary>
    public enum ScoreAccessLimitation
    {
        NoLimitaton,
        CustomerIsBlocked,
        StoreOfflineLimitReached,
        StoreOfflineSpecificLimitReached,
        AccessLimitationReachedInOtherPartitures
    }
}
