namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// Outcome of storing score items: stored, failed, or stopped by a limitation of the user.
    /// </summary>
    public enum DataStoreResult
    {
        Success,
        UnknwonError,
        PhoneNotVerified,
        StoreOfflineLimitReached,
        StoreOfflineSpecificLimitReached,
        CustomerBlocked
    }
}
