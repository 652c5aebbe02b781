/*
 * Holds the state of a paged, filterable, sortable list: page size, filter text and the fields it
 * applies to, sort settings, the continuation token and the items gathered so far.
 * IsMoreDataAvailable is worked out from the token on every read, so setting ContinuationToken is
 * what switches further loading on or off.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class PageViewModel
    {
        public static PageViewModel Default { get; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageSize;
        public int PageSize { get => _pageSize; set => _pageSize = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _filter;
        public string Filter { get => _filter; set => _filter = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<string> _filterFields;
        public IList<string> FilterFields { get => _filterFields; set => _filterFields = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sortField;
        public string SortField { get => _sortField; set => _sortField = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SortDirectionModel _sortOrder;
        public SortDirectionModel SortOrder { get => _sortOrder; set => _sortOrder = value; }
        /// <summary>
        /// A null or empty token makes IsMoreDataAvailable false, while any other text, such as
        /// "abc", makes it true.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _continuationToken;
        public string ContinuationToken { get => _continuationToken; set => _continuationToken = value; }
        /// <summary>
        /// Starts as an empty list, so new instances can be appended to at once; assigning null
        /// through the setter removes that guarantee.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<object> _data = new List<object>();
        /// <summary>
        /// The items of the pages loaded so far.
        /// </summary>
        public IList<object> Data { get => _data; set => _data = value; }
        /// <summary>
        /// Whether a further page can be loaded.
        /// </summary>
        public bool IsMoreDataAvailable => !string.IsNullOrEmpty(_continuationToken);
    }
}
