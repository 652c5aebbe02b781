/*
 * Holds a free-text query and a continuation token for fetching the next page, with no checks on
 * either.
 */
using System.Diagnostics;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Search
{
    public class PageableQuery
    {
        public PageableQuery()
        {
            
        }
        /// <summary>
        /// Copies Filter into QueryStr along with the page's token; the argument is read directly,
        /// so it must not be null.
        /// </summary>
        public PageableQuery(PageViewModel pageViewModel)
        {
            this.QueryStr = pageViewModel.Filter;
            this.ContinuationToken = pageViewModel.ContinuationToken;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _queryStr;

        public string QueryStr
        {
            get { return _queryStr; }
            set { _queryStr = value; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _continuationToken;

        public string ContinuationToken
        {
            get { return _continuationToken; }
            set { _continuationToken = value; }
        }
    }
}
