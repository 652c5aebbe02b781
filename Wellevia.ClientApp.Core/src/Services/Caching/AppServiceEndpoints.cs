namespace Wellevia.Platform.Contracts.Cms
{
    /// <summary>
    /// Names the app's service; the local caches are kept under this name.
    /// </summary>
    public static class AppServiceEndpoints
    {
        public const string ServiceQualifier = "Wellevia";
    }
}
