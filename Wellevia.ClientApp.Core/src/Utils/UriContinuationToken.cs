namespace Wellevia.Shared
{
    /// <summary>
    /// Parts of a continuation token: the page number and the page size joined by PageSeparator,
    /// as in "1#2".
    /// </summary>
    public static class UriContinuationToken
    {
        public const string PageSeparator = "#";
    }
}
