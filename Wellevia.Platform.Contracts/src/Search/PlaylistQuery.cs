/*
 * Carries playlist search criteria as plain public fields without any checks.
 */
namespace Wellevia.Platform.Contracts.Search
{
    public sealed class PlaylistQuery
    {
        public string Title;
        public string Artist;
        public string Filter;
        public string ContinuationToken;
    }
}
