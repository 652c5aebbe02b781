using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Shared
{
    /// <summary>
    /// Shared paging, filtering and sorting fields inherited by several page request models.
    /// </summary>
    public class PageViewModel
    {
        public static PageViewModel Default { get; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageSize;
        public int PageSize { set => _pageSize = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _filter;
        /// <summary>
        /// Filter text paired with FilterFields, the list of field names it applies to.
        /// </summary>
        public string Filter { set => _filter = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<string> _filterFields;
        public IList<string> FilterFields { set => _filterFields = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sortField;
        public string SortField { set => _sortField = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SortDirectionModel _sortOrder;
        /// <summary>
        /// Direction only matters together with SortField.
        /// </summary>
        public SortDirectionModel SortOrder { set => _sortOrder = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _continuationToken;
        /// <summary>
        /// Opaque token from the previous result page; null starts from the beginning.
        /// </summary>
        public string ContinuationToken { set => _continuationToken = value; }
    }
}
