using MvvmCross.Commands;
using System;

namespace Wellevia.ClientApp.Core.Models
{
    public class SearchRecentModel
    {
        public SearchRecentModel(string searchTerm, Action<string> doSearch)
        {
            // The command captures searchTerm at construction, so later changes to SearchTerm do
            // not affect what it searches.
            DoSearch = new MvxCommand(() => doSearch(searchTerm));
            SearchTerm = searchTerm;
        }

        public IMvxCommand DoSearch
        {
            get;
            set;
        }

        /// <summary>
        /// Removes this recent search from the list that holds it; the list sets it.
        /// </summary>
        public IMvxCommand DeleteCommand
        {
            get;
            set;
        }

        public string SearchTerm
        {
            get;
            set;
        }

        /// <summary>
        /// Never set by the constructor, so it starts false.
        /// </summary>
        public bool Persisted
        {
            get;
            set;
        }
    }
}
