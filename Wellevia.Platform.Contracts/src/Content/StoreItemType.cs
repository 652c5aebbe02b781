namespace Wellevia.Platform.Contracts.Content
{
    /// <summary>
    /// Kind of item a link or an edition sells: the score itself, or its trial version.
    /// </summary>
    public enum StoreItemType
    {
        Score,
        TrialVersion
    }
}
