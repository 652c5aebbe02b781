namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// A search to run: the text shown for it, the text searched for and the search's address.
    /// </summary>
    public class SearchArgs
    {
        public string MenuSearchText { get; set; }

        public string SearchString { get; set; }

        public string Url { get; set; }
    }
}
