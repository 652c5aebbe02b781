namespace Wellevia.Shared
{
    /// <summary>
    /// Patterns that requests and forms are checked against.
    /// </summary>
    public static class RequestUri
    {
        /// <summary>
        /// A local part, an "@" and a domain of dot-separated labels ending in a top-level name of
        /// two or more letters.
        /// </summary>
        public const string EmailRegex = @"^[A-Z0-9._%+'-]+@(?:[A-Z0-9](?:[A-Z0-9-]*[A-Z0-9])?\.)+[A-Z]{2,}$";
    }
}
