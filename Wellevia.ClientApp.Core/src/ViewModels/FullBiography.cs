namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// A biography's subject, as its discover-more link searches for it.
    /// </summary>
    public class FullBiography
    {
        public FullBiography(string discoverMore)
        {
            DiscoverMore = discoverMore;
        }

        public string DiscoverMore { get; }
    }
}
