/*
 * Returns one page of results as its items, a continuation token and a total count.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class PagedResultModel<T>
    {
        /// <summary>
        /// Leaves Items and ContinuationToken null and TotalNumberOfItems at 0 until the properties
        /// are set.
        /// </summary>
        public PagedResultModel()
        {
        }

        /// <summary>
        /// Stores the given list reference itself, not a copy. The int total widens to the long
        /// property and defaults to 0 when omitted, e.g. new PagedResultModel&lt;T&gt;(list, "t")
        /// gives a total of 0.
        /// </summary>
        public PagedResultModel(IList<T> items, string continuationToken, int totalNumberOfItems = 0)
        {
            Items = items;
            ContinuationToken = continuationToken;
            TotalNumberOfItems = totalNumberOfItems;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<T> _items;
        public IList<T> Items { get => _items; set => _items = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _continuationToken;
        public string ContinuationToken { get => _continuationToken; set => _continuationToken = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long _totalNumberOfItems;
        public long TotalNumberOfItems { get => _totalNumberOfItems; set => _totalNumberOfItems = value; }
    }
}
